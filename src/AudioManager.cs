/*
 * Keeps one sound player alive across scene loads and plays effects through this object's
 * AudioSource unless effects are switched off. Awake reads the music and effect switches from
 * PlayerPrefs, where 1 means on and a missing key counts as on.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	
	public GameObject musicSource;
	public AudioClip sfx_button;
	public AudioClip sfx_swipe;
	public AudioClip sfx_combo;
	public AudioClip sfx_bonus;
	public AudioClip sfx_acorn;
	public AudioClip sfx_arrow;
	public AudioClip sfx_fire;
	public AudioClip sfx_bear;
	public AudioClip sfx_allbears;
	public AudioClip sfx_hurt;
	
	bool sfxEnabled = true;

	void Awake () {
		// A copy that wakes while another AudioManager exists removes itself; Destroy only takes
		// effect at the end of the frame, so the rest of Awake still runs on that copy.
		if((FindObjectsOfType(typeof(AudioManager)) as AudioManager[]).Length > 1) {
			Destroy(this.gameObject);
		} else {
			DontDestroyOnLoad(this.gameObject);
		}

		MusicButtonWasToggled();
		SfxButtonWasToggled();

	}
	
	// Use this for initialization
	void Start () {
	}
	
	
	/// <summary>
	/// Reads the pref on every call, so calling this again after the pref changes applies the new
	/// value.
	/// </summary>
	void MusicButtonWasToggled() {
		bool musicEnabled = (PlayerPrefs.GetInt("MusicEnabled", 1) == 1);
		if(musicSource) {
			musicSource.SetActive(musicEnabled);
		}
	}
	
	void SfxButtonWasToggled() {
		sfxEnabled = (PlayerPrefs.GetInt("SfxEnabled", 1) == 1);
	}
	
	/// <summary>
	/// Unknown names play nothing; each known name has its own fixed volume scale, for example 0.4
	/// for the button click.
	/// </summary>
	public void PlaySound(string s) {
		if(!GetSFXEnabled()) { return; }
		switch(s) {
			case "sfx_button":
				audio.PlayOneShot(sfx_button, 0.4f);
				break;
			case "sfx_swipe":
				audio.PlayOneShot(sfx_swipe, 1.0f);
				break;
			case "sfx_combo":
				audio.PlayOneShot(sfx_combo, 0.6f);
				break;
			case "sfx_acorn":
				audio.PlayOneShot(sfx_acorn, 0.6f);
				break;
			case "sfx_arrow":
				audio.PlayOneShot(sfx_arrow, 0.6f);
				break;
			case "sfx_fire":
				audio.PlayOneShot(sfx_fire, 0.9f);
				break;
			case "sfx_bear":
				audio.PlayOneShot(sfx_bear, 0.6f);
				break;
			case "sfx_hurt":
				audio.PlayOneShot(sfx_hurt, 0.6f);
				break;
			case "sfx_bonus":
				audio.PlayOneShot(sfx_bonus, 0.6f);
				break;
			case "sfx_allbears":
				audio.PlayOneShot(sfx_allbears, 0.6f);
				break;
		}
		
		
	}
	
	/// <summary>
	/// Plays the given clip at full volume scale, unlike the named overload.
	/// </summary>
	public void PlaySound(AudioClip s) {
		if(!GetSFXEnabled()) { return; }
		audio.PlayOneShot(s);
	}
	
	private bool GetSFXEnabled() {
		return sfxEnabled;
	}
}
