/*
 * Builds the continue screen shown after a death. It loads the saved data for the last day, sets
 * it to continue terms (health 4, fires at least 30), and shows those values with the cause of
 * death and the stored coin total. RestartPressed charges 100 coins, saves the changed data back
 * under the same key, flags the day for reload and counts the continue, then loads the pre-game
 * scene. Without enough coins, it sends the player to the coin screen and sets that screen to
 * return here.
 */
using UnityEngine;

public class HuntResetGameManager : MonoBehaviour {
    public TextMesh headerText;
    public TextMesh bodyText;
    public TextMesh bodyText2;

    public TextMesh coinCount;
    public TextMesh bearCount;
    public TextMesh arrowCount;
    public TextMesh acornCount;
    public TextMesh fireCount;
    public TextMesh healthCount;

    private HuntGameData gameData;

    /// <summary>
    /// Saved fires below this number are raised to it, so 12 becomes 30; higher counts are kept.
    /// </summary>
    private const int continueMinFires = 30;

    // Use this for initialization
    void Start () {

        int dayCount = PlayerPrefs.GetInt("dayCount", 1);
        int continueCount = PlayerPrefs.GetInt("continueCount", 1);

        headerText.text =  "Continue? (" + continueCount + "/3)";

        gameData = new HuntGameData();
        gameData.LoadFromPrefs("lastHuntDayData");

        gameData.health = 4;
        if (gameData.fires < continueMinFires) {
            gameData.fires = continueMinFires;
        }

        int fires = gameData.fires;
        int health = gameData.health;

        bodyText.text = string.Empty;
        bodyText.text += string.Empty + PlayerPrefs.GetString("causeOfDeath", "You died!") + "!";   
        bodyText.text += "\ncontinue and restart day " + dayCount + " with";   
        bodyText.text += "\n" + gameData.health + " hearts, " + gameData.fires + " fires, and " + gameData.bears + " bears?";   
        
        healthCount.text = string.Empty + gameData.health;
        bearCount.text = string.Empty + gameData.bears;
        arrowCount.text = string.Empty + gameData.arrows;
        acornCount.text = string.Empty + gameData.acorns;
        fireCount.text = string.Empty + gameData.fires;
        coinCount.text = string.Empty + PlayerPrefs.GetInt("totalCoinCount", 0);

    }

    public void RestartPressed () {
        int totalCoins = PlayerPrefs.GetInt("totalCoinCount", 0);
        // Exactly 100 coins is enough and leaves a total of 0.
        if (totalCoins >= 100) {
            totalCoins -= 100;
            PlayerPrefs.SetInt("totalCoinCount", totalCoins);
            gameData.SaveToPrefs("lastHuntDayData");
            PlayerPrefs.SetInt("reloadLastDay", 1);
            int continueCount = PlayerPrefs.GetInt("continueCount", 1);
            PlayerPrefs.SetInt("continueCount", continueCount+1);

            Application.LoadLevel("Hunt Pre Game");
        } else {
            PlayerPrefs.SetString("returnScene", "Hunt Reset Game");
            Application.LoadLevel("Hunt Get Coins");
        }
    }

    public void EndPressed () {
        Application.LoadLevel("Hunt Game Over");
    }
}
