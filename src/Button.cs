/*
 * Turns a tap or click that starts and ends on this object's 2D collider into a set of configured
 * actions. Update feeds touch phases into TouchStart, TouchMove and TouchFinish, and uses the
 * mouse only when there are no touches; sliding off the collider cancels the press. On release the
 * button plays a sound, may store a return scene, flip a PlayerPrefs toggle, send a message to a
 * target and load a level, in that order.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	
	public GameObject buttonGraphic;
	
	public string levelToLoad = string.Empty;
	public string returnScene = string.Empty;
	public string messageTargetTag = string.Empty;
	public GameObject messageTarget;
	public string message = string.Empty;
	
	public bool isToggle = false;
	/// <summary>
	/// Up means on: a missing pref reads as 1, which gives up.
	/// </summary>
	bool toggleIsUp = true;
	public string togglePref;
	public GameObject toggleUpGraphic;
	public GameObject toggleDownGraphic;
	
	public bool defaultSound = true;
	public AudioClip soundFile;
	
	bool touchDown = false;
	int touchID = 0;
	
	// Use this for initialization
	void Start () {
		if(isToggle) {
			InitToggle();
		}
	}
	
	void InitToggle() {
		if(togglePref != string.Empty) {
			toggleIsUp = (PlayerPrefs.GetInt(togglePref, 1)==1);
		}
		
		if(toggleIsUp) {
			toggleUpGraphic.SetActive(true);
			toggleDownGraphic.SetActive(false);
		} else {
			toggleUpGraphic.SetActive(false);
			toggleDownGraphic.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateTouch();
	}
	
	void PerformActions() {
		PlaySound();
		if(returnScene != string.Empty) {
			PlayerPrefs.SetString("returnScene", returnScene);
		}
		
		
		if(isToggle) {
			PerformToggleAction();
		}
		
		// A tag overrides the assigned target and is looked up again on each press.
		if(messageTargetTag != string.Empty) {
			messageTarget = GameObject.FindWithTag(messageTargetTag);
		}
		
		if(messageTarget != null && message != string.Empty) {
			messageTarget.SendMessage(message);
		}
		
		
		
		// The level load comes last, so the sound, prefs, toggle and message all run before the
		// scene changes.
		if(levelToLoad != string.Empty) {
			Application.LoadLevel(levelToLoad);
		}
	}
	
	void PerformToggleAction() {
		// Re-reads the pref first so the flip starts from the stored value even if it was changed
		// elsewhere.
		if(togglePref != string.Empty) {
			toggleIsUp = (PlayerPrefs.GetInt(togglePref, 1)==1);
		}
		
		toggleIsUp = !toggleIsUp;
		
		if(togglePref != string.Empty) {
			PlayerPrefs.SetInt(togglePref, toggleIsUp ? 1 : 0);
		}
		
		if(toggleIsUp) {
			toggleUpGraphic.SetActive(true);
			toggleDownGraphic.SetActive(false);
		} else {
			toggleUpGraphic.SetActive(false);
			toggleDownGraphic.SetActive(true);
		}
		
	}
	
	void UpdateTouch() {
		foreach(Touch t in Input.touches) {
			if(t.phase == TouchPhase.Began) {
				TouchStart(t.position, t.fingerId);
			} else if(touchDown && t.phase == TouchPhase.Moved) {
				TouchMove(t.position, t.fingerId);
			} else if(touchDown && t.phase == TouchPhase.Ended) {
				TouchFinish(t.position, t.fingerId);
			}
		}
		
		// The mouse uses finger id 0.
		if(Input.touches.Length == 0) {
			if(Input.GetMouseButtonDown(0)) {
				
				TouchStart(Input.mousePosition, 0);
			}
			// GetMouseButton is also true on the press frame, so TouchMove runs right after
			// TouchStart and can cancel at once.
			if(Input.GetMouseButton(0)) {
				
				TouchMove(Input.mousePosition, 0);
			}
			if(Input.GetMouseButtonUp(0)) {
				
				TouchFinish(Input.mousePosition, 0);
			}
		}
	}
	
	void TouchStart(Vector2 tPos, int fingerID) {
		Collider2D col = this.gameObject.GetComponent<Collider2D>();
		
		if(!col.OverlapPoint(Camera.main.ScreenToWorldPoint(tPos))) {
			return;
		}
		
		touchDown = true;
		touchID = fingerID;
	}
	
	void TouchMove(Vector2 tPos, int fingerID) {
		// Only the finger that started the press is tracked; moves from other fingers are ignored.
		if(!touchDown || fingerID != touchID) { return; }
		
		Collider2D col = this.gameObject.GetComponent<Collider2D>();
		
		if(!col.OverlapPoint(Camera.main.ScreenToWorldPoint(tPos))) {
			TouchCancel();
		}
	}
	
	void TouchCancel() {
		touchDown = false;
		touchID = 0;
	}
	
	void TouchFinish(Vector2 tPos, int fingerID) {
		if(!touchDown || fingerID != touchID) { return; }
		
		PerformActions();
		touchDown = false;
	}
	
	void PlaySound() {
		// Looks up the persistent AudioManager on each press; without one the press is silent. A
		// custom clip plays only when defaultSound is off.
		AudioManager aManager = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		
		if(aManager == null) { return; }
		
		if(defaultSound) {
			aManager.PlaySound("sfx_button");
		} else if(soundFile) {
			aManager.PlaySound(soundFile);
		}
	}
}
