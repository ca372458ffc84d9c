/*
 * Runs the coin screen. It starts Unity Ads for the current platform, shows the coin total stored
 * in PlayerPrefs, and gives coinsPerAd coins when an ad is watched to the end. Awake must run
 * before Start because it records notifierY, the resting height that Update and both notify
 * methods depend on. WatchAdPressed shows an ad, and its callback passes the result name to
 * WatchAdResult, which updates the stored totals and refreshes the display. The buy buttons call a
 * GoogleStoreManager found in the scene, and the exit button loads the scene name stored under
 * returnScene.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class HuntGetCoinsManager : MonoBehaviour {
    private string unity_ad_id_ios = "YOUR_UNITY_ADS_GAME_ID_IOS";
    private string unity_ad_id_android = "YOUR_UNITY_ADS_GAME_ID_ANDROID";
    private bool unity_ad_test_mode = false;

    /// <summary>
    /// Coins given for each ad watched to the end; the ad button label also shows this number.
    /// </summary>
    private int coinsPerAd = 35;
    public TextMesh adButtonText;
    public TextMesh coinCountText;
    public GameObject adButton;
    public GameObject smallCoinsButton;
    public GameObject largeCoinsButton;

    public TextMesh coinsAddedNotifier;
    /// <summary>
    /// Resting local Y of the notifier, recorded in Awake. Messages are placed 2 units above it,
    /// and Update slides them back down.
    /// </summary>
    private float notifierY;
	// Use this for initialization
	void Awake() {
        UpdateCoinsPerAd();
        
        string adId = unity_ad_id_ios;
        if (Application.platform == RuntimePlatform.Android) {
            adId = unity_ad_id_android;
            Debug.Log("Unity Android");
        }
        
        notifierY = coinsAddedNotifier.transform.localPosition.y;
        if (Advertisement.isSupported) {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize(adId, unity_ad_test_mode);
        } else {
            Debug.Log("Platform not supported");
        }
	}
	
	void Start () {

        coinsAddedNotifier.text = string.Empty;
        UpdateDisplay();
	}

    void Update () {
        Transform t = coinsAddedNotifier.gameObject.transform;
        if (t.localPosition.y != notifierY) {

            // Moves down at 8 units per second, so the +2 offset set by the notify methods takes
            // about a quarter second to cover. The next check then snaps the notifier exactly onto
            // notifierY, so the inequality above stops matching.
            t.localPosition -= Vector3.up * 8.0f * Time.deltaTime;
            if (t.localPosition.y < notifierY) {
                t.localPosition =  new Vector3(t.localPosition.x, notifierY, t.localPosition.z);
            }
        }

    }

    void  BuySmallCoinsPressed () {
        GoogleStoreManager manager =  FindObjectOfType(typeof(GoogleStoreManager)) as GoogleStoreManager;
        if (manager) {
            manager.BuySmallCoins();
        }
    }

    void  BuyLargeCoinsPressed () {
        GoogleStoreManager manager =  FindObjectOfType(typeof(GoogleStoreManager)) as GoogleStoreManager;
        if (manager) {
            manager.BuyLargeCoins();
        }
    }

    void ResetCoins () {
        PlayerPrefs.SetInt("totalCoinCount", 0);
        UpdateDisplay();
    }

    void UpdateCoinsPerAd () {
    }

    public void UpdateDisplay () {
        int totalCoins = PlayerPrefs.GetInt("totalCoinCount");
        coinCountText.text = string.Empty + totalCoins;
        if (adButtonText != null) {
            adButtonText.text = "Watch ad for " + coinsPerAd + " coins";
        }

        // The ad button shows only when ads are supported and an ad is ready. UpdateDisplay runs
        // again after each reward, so the button is checked again then.
        if (!Advertisement.isReady() || !Advertisement.isSupported) {
            adButton.SetActive(false);
        } else {
            adButton.SetActive(true);
        }
    }

    public void WatchAdPressed () {
        if (Advertisement.isReady()) {
           ShowOptions options = new ShowOptions();
           options.pause = true;
           // The callback turns the ShowResult into its enum name, and WatchAdResult compares that
           // name as a string.
           options.resultCallback = result => {
             WatchAdResult(result.ToString());
           };
            Advertisement.Show(null, options);

        } else {
            NotifyMessage("ad not ready, try again");
        }
    }

    public void WatchAdResult (string s) {
        Debug.Log("WatchAdResult: " + s);
        // Only a finished ad pays. With the default of 35, a stored total of 100 becomes 135, and
        // numberAdsWatched goes up by one.
        if (s == "Finished") {
            int totalCoins = PlayerPrefs.GetInt("totalCoinCount");
            totalCoins += coinsPerAd;
            PlayerPrefs.SetInt("totalCoinCount", totalCoins);

            PlayerPrefs.SetInt("numberAdsWatched", PlayerPrefs.GetInt("numberAdsWatched", 0) + 1);

            NotifyCoinsAdded(coinsPerAd);
            UpdateCoinsPerAd();
            UpdateDisplay();
        }

        if (s == "Skipped") {
             NotifyMessage("Ad skipped, no coins");
        }
        if (s == "Failed") {
             NotifyMessage("Ad not ready, try again");
        }

    }

    public void onVideoCompleted () {
        Debug.Log("video completed!");
    }

    public void ExitButtonPressed () {
        // The continue screen sets this key before sending the player here.
        string returnScene = PlayerPrefs.GetString("returnScene");
        Debug.Log("Return scene is: " + returnScene);
        Application.LoadLevel(returnScene);
    }

    public void NotifyCoinsAdded (int c) {
        coinsAddedNotifier.text = string.Empty + c + " coins added!!";
        Transform t = coinsAddedNotifier.gameObject.transform;
        t.localPosition = new Vector3(t.localPosition.x, notifierY + 2.0f, t.localPosition.z);
    }
    public void NotifyMessage (string s) {
        coinsAddedNotifier.text = s;
        Transform t = coinsAddedNotifier.gameObject.transform;
        t.localPosition = new Vector3(t.localPosition.x, notifierY + 2.0f, t.localPosition.z);
    }

}
