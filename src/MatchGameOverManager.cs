/*
 * Shows the final match score next to the stored record. When the new score is higher, it marks
 * the score as a new record, shows the old record and saves the new value; a tie keeps the old
 * record.
 */
using UnityEngine;

public class MatchGameOverManager : MonoBehaviour {
	public TextMesh scoreText;
	public TextMesh recordScoreText;

	// Use this for initialization
	void Start () {
		int lastScore = PlayerPrefs.GetInt("lastMatchScore", 0);
		int recordScore = PlayerPrefs.GetInt("recordMatchScore", 0);

		scoreText.text = "Your score: " +  lastScore;
		recordScoreText.text = "Record score: " + recordScore;

		if (lastScore > recordScore) {
			scoreText.text = "Your score: " +  lastScore + " (new record!)";
			recordScoreText.text = "old record: " + recordScore;
			PlayerPrefs.SetInt("recordMatchScore", lastScore);
		}
	}
}
