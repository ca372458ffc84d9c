/*
 * On the first run, sets the firstTimeLoaded pref and loads the Tutorial scene.
 */
using UnityEngine;

public class FirstTimeManager : MonoBehaviour {
	
	void Awake() {
		
		if(PlayerPrefs.GetInt("firstTimeLoaded", 0) != 1) {
			PlayerPrefs.SetInt("firstTimeLoaded", 1);
			Application.LoadLevel("Tutorial");
		}

	}
	
}
