/*
 * Shows the player's health as a vertical stack of heart sprites and keeps the value in
 * PlayerPrefs under playerHealth. Awake copies the two template sprites maxHealth times, one unit
 * apart going upward, and then hides the templates. Every change goes through UpdateDisplay, which
 * shows full hearts for indices below health and empty hearts for the rest.
 */
using UnityEngine;

public class Lifebar : MonoBehaviour {
	public GameObject graphicsHolder;
	public SpriteRenderer heartFull0;
	public SpriteRenderer heartEmpty0;

	private LifeHeart[] hearts;
	private int health;
	private int maxHealth = 4;

	// Use this for initialization
	void Awake() {
		hearts = new LifeHeart[maxHealth];

		for (int i = 0; i < maxHealth; i++) {
			hearts[i] = new LifeHeart();

			hearts[i].heartFull = (SpriteRenderer) Instantiate(heartFull0);
			hearts[i].heartFull.gameObject.transform.position = heartFull0.transform.position + Vector3.up * 1.0f * i;

			hearts[i].heartEmpty = (SpriteRenderer) Instantiate(heartEmpty0);
			hearts[i].heartEmpty.gameObject.transform.position = heartEmpty0.transform.position + Vector3.up * 1.0f * i;
		}

		heartFull0.gameObject.SetActive(false);
		heartEmpty0.gameObject.SetActive(false);
	}

	void Update () {
		
	}

	public void AddHealth (int amt) {
		health += amt;
		if (health > maxHealth) {
			health = maxHealth;
		}
		UpdateDisplay();
		UpdateToPrefs();
	}

	/// <summary>
	/// Nothing stops health going below zero here; at zero or less, every heart shows empty.
	/// </summary>
	public void SubtractHealth (int amt) {
		health -= amt;
		UpdateDisplay();
		UpdateToPrefs();
	}

	public void SetHealthMax() {
		SetHealth(maxHealth);
	}

	public void SetHealth (int amt) {
		health = amt;
		if (health > maxHealth) {
			health = maxHealth;
		}
		UpdateDisplay();
		UpdateToPrefs();
	}

	public int GetHealth () {
		return health;
	}

	private void UpdateDisplay () {
		// Skips the update when it is called before Awake has built the hearts.
		if (hearts != null) {
			for (int i = 0; i < hearts.Length; i++) {
				LifeHeart h = hearts[i];
				if (i < health) {
					h.heartFull.gameObject.SetActive(true);
					h.heartEmpty.gameObject.SetActive(false);
				} else {
					h.heartFull.gameObject.SetActive(false);
					h.heartEmpty.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Reads the stored value without saving it again; a missing key gives 0 hearts.
	/// </summary>
	public void UpdateFromPrefs () {
		health = PlayerPrefs.GetInt("playerHealth", 0);
		UpdateDisplay();
	}

	private void UpdateToPrefs() {
		PlayerPrefs.SetInt("playerHealth", health);
	}

	public struct LifeHeart {
		public SpriteRenderer heartFull;
		public SpriteRenderer heartEmpty;
	}
}
