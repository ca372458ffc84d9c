/*
 * Builds the end-of-run summary from PlayerPrefs and updates the all-time day and bear records as
 * it is shown. The coins earned are added to the saved total only when the player picks EndChosen.
 */
using UnityEngine;

public class HuntGameOverManager : MonoBehaviour {

	public TextMesh storyText;
	int coinCount;
	int coinTotalCount;

	// Use this for initialization
	void Start () {

		int curDay = PlayerPrefs.GetInt("dayCount");

		// The stored day is the one being played, so dying on day 5 reports 4 days survived.
		int days = curDay - 1;
		int daysRecord = PlayerPrefs.GetInt("recordAllTimeDays", 0);

		int itemCount = PlayerPrefs.GetInt("itemCount3");
		int itemRecord = PlayerPrefs.GetInt("recordAllTimeBears", 0);

		// Each bear collected is worth one coin.
		coinCount = itemCount;
		coinTotalCount = PlayerPrefs.GetInt("totalCoinCount", 0);


		storyText.text = "You survived for " + days + " days.";
		storyText.text += "\n" + PlayerPrefs.GetString("causeOfDeath", "Rest in peace") + ".";

		storyText.text += "\n";
		storyText.text += "\nYou collected " + itemCount + " bears.";

		storyText.text += "\nYou earned " + coinCount + " coins (total " + (coinCount + coinTotalCount) + ").";


		if (days > daysRecord)
		{
			PlayerPrefs.SetInt("recordAllTimeDays", days);
			storyText.text += "\n\nYou set a new day record!";
		}
		else
		{
			storyText.text += "\n\nYour record for days is " + PlayerPrefs.GetInt("recordAllTimeDays", 0) + ".";
		}

		if (itemCount > itemRecord)
		{
			storyText.text += "\nYou set a new bear record!";
			PlayerPrefs.SetInt("recordAllTimeBears", itemCount);
		}
		else
		{
			storyText.text += "\nYour record for bears is " + PlayerPrefs.GetInt("recordAllTimeBears", 0) + ".";
		}


	}

	public void RestartChosen()
	{
		Application.LoadLevel("Hunt Reset Game");
	}

	/// <summary>
	/// RestartChosen leaves the total untouched; only this path banks the coins.
	/// </summary>
	public void EndChosen()
	{

		coinTotalCount += coinCount;
		PlayerPrefs.SetInt("totalCoinCount", coinTotalCount);
		Application.LoadLevel("Start Scene");
	}
}
