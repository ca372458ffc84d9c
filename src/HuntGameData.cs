/*
 * Holds the counters of one hunt and saves or loads them as PlayerPrefs integers. Each key is
 * prefString followed by the field name, so records stored under different prefixes do not
 * overwrite each other.
 */
using UnityEngine;

// generic object to hold game data
public class HuntGameData {

	public int gameID;
	public int dayCount;
	public int health;
	public int bears;
	public int arrows;
	public int quiverSize;
	public int acorns;
	public int fires;

	public HuntGameData()
	{

	}
	
	public void SaveToPrefs(string prefString)
	{
		PlayerPrefs.SetInt(prefString + "gameID", gameID);
		PlayerPrefs.SetInt(prefString + "dayCount", dayCount);
		PlayerPrefs.SetInt(prefString + "health", health);
		PlayerPrefs.SetInt(prefString + "bears", bears);
		PlayerPrefs.SetInt(prefString + "arrows", arrows);
		PlayerPrefs.SetInt(prefString + "quiverSize", quiverSize);
		PlayerPrefs.SetInt(prefString + "acorns", acorns);
		PlayerPrefs.SetInt(prefString + "fires", fires);
	}
	
	public void LoadFromPrefs(string prefString)
	{
		// Every key that was never saved loads as 0. For example, prefix "slot1" reads
		// "slot1health".
		gameID = PlayerPrefs.GetInt(prefString + "gameID",0);
		dayCount = PlayerPrefs.GetInt(prefString + "dayCount",0);
		health = PlayerPrefs.GetInt(prefString + "health",0);
		bears = PlayerPrefs.GetInt(prefString + "bears",0);
		arrows = PlayerPrefs.GetInt(prefString + "arrows",0);
		quiverSize = PlayerPrefs.GetInt(prefString + "quiverSize",0);
		acorns = PlayerPrefs.GetInt(prefString + "acorns",0);
		fires = PlayerPrefs.GetInt(prefString + "fires",0);
	}

}
