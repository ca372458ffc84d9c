/*
 * Resets saved progress when the new-game scene starts, setting the day count back to 1 and
 * clearing resources through StatDisplay.ResetPrefs. It then shows the total coins and the
 * all-time bear record on whichever labels are assigned.
 */
using UnityEngine;

public class NewGameManager : MonoBehaviour
{
	public TextMesh coinCount;
	public TextMesh bearCount;
	
	// Use this for initialization
	void Start ()
	{
		PlayerPrefs.SetInt("dayCount", 1);
		StatDisplay.ResetPrefs();
		
		if (coinCount != null)
		{
			coinCount.text = "" + PlayerPrefs.GetInt("totalCoinCount", 0);
		}
		if (bearCount != null)
		{
			bearCount.text = "HI " +  PlayerPrefs.GetInt("recordAllTimeBears", 0);
		}
	}
	
	public void ShowLeaderboardPressed()
	{
	}
}
