/*
 * Fills the post-game tally from PlayerPrefs: health, bears (itemCount3), arrows (itemCount2) and
 * fires (itemCount0), each read as 0 when the key is missing.
 */
using UnityEngine;

public class HuntPostGameManager : MonoBehaviour {
	public TextMesh headerText;
	public TextMesh bodyText;
	public TextMesh bodyText2;

    public TextMesh coinCount;
    public TextMesh bearCount;
    public TextMesh arrowCount;
    public TextMesh acornCount;
    public TextMesh fireCount;
    public TextMesh healthCount;

	// Use this for initialization
	void Start () {

	    int dayCount = PlayerPrefs.GetInt("dayCount", 1);

        healthCount.text = string.Empty + PlayerPrefs.GetInt("playerHealth");
        bearCount.text = string.Empty + PlayerPrefs.GetInt("itemCount3");
        arrowCount.text = string.Empty + PlayerPrefs.GetInt("itemCount2");
        fireCount.text = string.Empty + PlayerPrefs.GetInt("itemCount0");

	}
}
