/*
 * Sets up the morning screen shown before each day of the hunt. It reads the stored day number,
 * writes a header with that day and a fixed 8:00AM time, and picks a story passage for the day.
 * Days 1 through 20 each have their own passage, and any other value uses the default passage.
 * From the second day on, it also raises the stored fire count to a minimum before play starts.
 */
using UnityEngine;

public class HuntPreGameManager : MonoBehaviour {
	public TextMesh headerText;
	public TextMesh storyText1;
	public TextMesh storyText2;
	public TextMesh bearRecordText;

	// Use this for initialization
	void Start () {

	    // Defaults to 1 when no day is stored, so a fresh start gets the day 1 passage and skips
	    // RestoreStats.
	    int dayCount = PlayerPrefs.GetInt("dayCount", 1);

        // The time is fixed text; the \n puts it on its own line, so day 3 shows "Day 3" above
        // "8:00AM".
        headerText.text = "Day " + dayCount + "\n8:00AM";

        switch (dayCount) {
            // The default case catches day 0, negative days and anything past 20; for example, day
            // 21 shows the snowy passage. C# matches switch cases by value, not by position, so
            // default can come first.
            default:
                storyText1.text = "The morning is full of endless,";
                storyText1.text += "\nsoothing snow.";
                storyText1.text += "\nWhat will happen today?";
                break;
            // Each case sets storyText1 to its first line and then appends more lines with \n, so
            // the passage breaks into short lines on the TextMesh.
            case 1:
                storyText1.text = "I set out into the unknown wild.";
                storyText1.text += "\nI must constantly gather fire";
                storyText1.text += "\nto stay warm.";
                // Only day 1 shows the all-time records. Each record reads as 0 when it was never
                // saved.
                storyText1.text += "\n\nMy record for days survived is " + PlayerPrefs.GetInt("recordAllTimeDays", 0) + ".";
                storyText1.text += "\nMy record for bears is " + PlayerPrefs.GetInt("recordAllTimeBears", 0) + ".";
                break;
            case 2:
                storyText1.text = "I may die from cold, or from bears.";
                storyText1.text += "\nOr from a broken heart.";
                break;
            case 3:
                storyText1.text = "The morning is full of endless snow.";
                storyText1.text += "\nWhat will happen today?";
                break;
            case 4:
                storyText1.text = "The last time I saw her...";
                storyText1.text += "\nSomething like a smile, but two";
                storyText1.text += "\nbright streaks down her face.";
                break;
            case 5:
                storyText1.text = "Are those tracks under the fallen";
                storyText1.text += "\nsnow? I'm going to change course";
                storyText1.text += "\nand follow them.";
                break;
            case 6:
                storyText1.text = "A fox is watching from between trees.";
                storyText1.text += "\nA friend.";
                break;
            case 7:
                storyText1.text = "A dead end.";
                storyText1.text += "\nI'm heading back to the pass.";
                break;
            case 8:
                storyText1.text = "I saw her in my dream last night.";
                storyText1.text += "\nTurning on me. She hurt me.";
                break;
            case 9:
                storyText1.text = "All these ice bears... is what I'm";
                storyText1.text += "\ndoing right? Is this worth it?";
                break;
            case 10:
                storyText1.text = "Her tracks! Days old, but still";
                storyText1.text += "\nI thought I'd never see them!";
                storyText1.text += "\nI'm coming!";
                break;
            case 11:
                storyText1.text = "I wake up squinting to a bright,";
                storyText1.text += "\ncold day. I can do this.";
                break;
            case 12:
                storyText1.text = "It's so quiet here, so empty.";
                storyText1.text += "\nIt's good for me to think.";
                storyText1.text += "\nI walk easily.";
                break;
            case 13:
                storyText1.text = "I keep telling myself the same joke.";
                break;
            case 14:
                storyText1.text = "I swear I heard voices in the trees";
                storyText1.text += "\nlast night. Are others out here?";
                break;
            case 15:
                storyText1.text = "I feel so close, but how can I";
                storyText1.text += "\npossibly last any longer?";
                break;
            case 16:
                storyText1.text = "Ive made it this far. I can survive";
                storyText1.text += "\nanything.";
                break;
            case 17:
                storyText1.text = "Today I feel incredible tension.";
                storyText1.text += "\nI can't explain it.";
                break;
            case 18:
                storyText1.text = "An ominous dream. One cloud,";
                storyText1.text += "\nhalf black and half white.";
                storyText1.text += "\nSomething will happen...";
                break;
            case 19:
                storyText1.text = "Tracks! Her tracks! Less than a day!";
                storyText1.text += "\nI'll give everything today and";
                storyText1.text += "\ntomorrow I may find her!";
                break;
            // Day 20 has the last passage of its own; day 21 and later use the default.
            case 20:
                storyText1.text = "I found her... can I summon the";
                storyText1.text += "\nstrength to slay this beast who";
                storyText1.text += "\ntook my love from this world?";
                break;
        }

        if (dayCount > 1) {
            RestoreStats();
        }
	}
    
    /// <summary>
    /// Sets a floor of 5 fires for the coming day: a stored 2 becomes 5, while 8 stays 8. Health is
    /// read and written back unchanged, and a missing key reads as 0 for both values.
    /// </summary>
    void RestoreStats () {
        int health = PlayerPrefs.GetInt("playerHealth");
        int fires = PlayerPrefs.GetInt("itemCount0");

        if (fires < 5) {
            fires = 5;
        }

        PlayerPrefs.SetInt("playerHealth", health);
        PlayerPrefs.SetInt("itemCount0", fires);
    }
}
