/*
 * Shows and stores the player's four resource counts, the quiver size, the remaining moves as a
 * clock time, an optional story line and the day number. Setters other than SetDayCount redraw all
 * text through UpdateDisplay. AddCount, SetCount and SetQuiverSize also write the counts and
 * quiver size to PlayerPrefs, UpdateFromPrefs reads them back, and the static ResetPrefs zeroes
 * them for a new game.
 */
using UnityEngine;

public class StatDisplay : MonoBehaviour
{
	public TextMesh tMovesLeft; 
	public TextMesh tResource0;
	public TextMesh tResource1;
	public TextMesh tResource2;
	public TextMesh tResource3;
	public SpriteRenderer colorBlock0;
	public SpriteRenderer colorBlock1;
	public SpriteRenderer colorBlock2;
	public SpriteRenderer colorBlock3;
	private int count0, count1, count2, count3;
	public int movesLeft;
	private int dayCount;
	
	private int quiverSize = 1;
	
	private string story = string.Empty;
	
	/// <summary>
	/// This is the quiver size written by ResetPrefs, so a new game starts with a quiver of one.
	/// </summary>
	private static int startQuiverSize = 1;

	// Use this for initialization
	void Start ()
	{
		UpdateDisplay();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetStory(string s)
	{
		story = s;
		UpdateDisplay();
	}
	
	public void SetQuiverSize(int qSize)
	{
		quiverSize = qSize;
		UpdateDisplay();
		
		UpdateToPrefs();
		
	}
	
	public int GetQuiverSize()
	{
		return quiverSize;
	}
	
	public void SetDayCount(int day)
	{
		// The day is only stored here; it appears on the next redraw triggered by another setter.
		dayCount = day;
		
	}
	
	public void SubtractMoves(int count)
	{
		movesLeft -= count;
		UpdateDisplay();
	}
	
	public void SetMoveCount(int count)
	{
		movesLeft = count;
		UpdateDisplay();
	}
	
	/// <summary>
	/// A color outside 0–3 changes nothing, but the display is still redrawn and the prefs are
	/// still saved.
	/// </summary>
	public void AddCount(int color, int count)
	{
		switch (color)
		{
		case 0: count0 += count; break;
		case 1: count1 += count; break;
		case 2: count2 += count; break;
		case 3: count3 += count; break;
		}
		UpdateDisplay();
		UpdateToPrefs();
	}
	
	public void SetCount(int type, int count)
	{
		switch (type)
		{
		case 0: count0 = count; break;
		case 1: count1 = count; break;
		case 2: count2 = count; break;
		case 3: count3 = count; break;
		}
		UpdateDisplay();
		UpdateToPrefs();
		
	}
	
	public int GetCount(int type)
	{
		switch (type)
		{
		case 0: return count0; 
		case 1: return count1; 
		case 2: return count2; 
		case 3: return count3; 
		}
		// Any type outside 0–3 reads as zero.
		return 0;
	}
	
	private void UpdateDisplay()
	{
		// woodpile
		if (HuntGameManager.capFireBagSize && count0 >= HuntGameManager.fireBagSize)
		{
			// Shows max once the fire bag cap is on and count0 has reached
			// HuntGameManager.fireBagSize.
			tResource0.text = "max";
		}
		else 
		{
			tResource0.text = "" + count0;
		}
		
		tResource1.text = "" + count1;
		
		// Resource 2 shows progress toward the quiver size: count2 of 2 with quiverSize 3 shows
		// 2/3, and reaching the size shows fire.
		if (count2 >= quiverSize)
			tResource2.text = "fire";
		else 
			tResource2.text = "" + count2 + "/" + quiverSize;		
		
		tResource3.text = "" + count3;
		
		UpdateMovesLeftDisplay();
	}
	
	private void UpdateMovesLeftDisplay()
	{
		string s = "time";
		
		// Each remaining move is half an hour before 8:00PM: 24 moves is 8:00AM, 10 is 3:00PM and
		// 0 is 8:00PM. Any other value, including negatives reached through SubtractMoves, shows
		// time.
		switch (movesLeft)
		{
		case 24: s = "8:00AM"; break;
		case 23: s = "8:30AM"; break;
		case 22: s = "9:00AM"; break;
		case 21: s = "9:30AM"; break;
		case 20: s = "10:00AM"; break;
		case 19: s = "10:30AM"; break;
		case 18: s = "11:00AM"; break;
		case 17: s = "11:30AM"; break;
		case 16: s = "12:00PM"; break;
		case 15: s = "12:30PM"; break;
		case 14: s = "1:00PM"; break;
		case 13: s = "1:30PM"; break;
		case 12: s = "2:00PM"; break;
		case 11: s = "2:30PM"; break;
		case 10: s = "3:00PM"; break;
		case 9: s = "3:30PM"; break;
		case 8: s = "4:00PM"; break;
		case 7: s = "4:30PM"; break;
		case 6: s = "5:00PM"; break;
		case 5: s = "5:30PM"; break;
		case 4: s = "6:00PM"; break;
		case 3: s = "6:30PM"; break;
		case 2: s = "7:00PM"; break;
		case 1: s = "7:30PM"; break;
		case 0: s = "8:00PM"; break;
		}			
		tMovesLeft.text = s;
		
		// The story follows the time on the same line, and the day goes on a second line.
		if (story != string.Empty)
		{
			tMovesLeft.text += " " + story;
		}
				
		tMovesLeft.text += "\n(Day " + dayCount + ")";
	}
	
	
	public void UpdateFromPrefs()
	{
		count0 = PlayerPrefs.GetInt("itemCount0", 0);
		count1 = PlayerPrefs.GetInt("itemCount1", 0);
		count2 = PlayerPrefs.GetInt("itemCount2", 0);
		count3 = PlayerPrefs.GetInt("itemCount3", 0);
		// A missing key reads as 1 for the quiver size and 0 for each count.
		quiverSize = PlayerPrefs.GetInt("quiverSize", 1);
		UpdateDisplay();
	}
		
	private void UpdateToPrefs()
	{
		PlayerPrefs.SetInt("itemCount0", count0);
		PlayerPrefs.SetInt("itemCount1", count1);
		PlayerPrefs.SetInt("itemCount2", count2);
		PlayerPrefs.SetInt("itemCount3", count3);
		PlayerPrefs.SetInt("quiverSize", quiverSize);
	}
	
	public static void ResetPrefs()
	{
		PlayerPrefs.SetInt("itemCount0", 0);
		PlayerPrefs.SetInt("itemCount1", 0);
		PlayerPrefs.SetInt("itemCount2", 0);
		PlayerPrefs.SetInt("itemCount3", 0);
		PlayerPrefs.SetInt("quiverSize", startQuiverSize);
	}
}
