/*
 * Connects the game to the Google Play Games leaderboard, Firebase Remote Config, Messaging and
 * Analytics, and Google Mobile Ads, and starts the first game scene. Start runs the daily reward
 * and rate checks, activates Play Games, applies the privacy choice and, outside the editor,
 * checks Firebase dependencies. That check leads to LoadFirebaseValues and then StartAds, or
 * straight to StartAds. StartAds either shows a splash interstitial, whose close or load failure
 * calls PlayTheGame, or calls PlayTheGame at once. Other scripts reach this object through
 * instance, and ad results come back to them through onVideoWatched and onInterstitialClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Firebase.RemoteConfig;
using Firebase.Messaging;
using Firebase.Analytics;

public class PluginsManager : MonoBehaviour
{
	public GameObject loading;

	/// <summary>
	/// Awake assigns this only when it is still null, so the first PluginsManager to wake keeps the
	/// slot and later ones leave it alone.
	/// </summary>
	public static PluginsManager instance = null; //Static instance of PluginsManager which allows it to be accessed by any other script.

	/// <summary>
	/// Raised from HandleRewardBasedVideoRewarded when the shared rewarded video grants its reward;
	/// callers should assign it before ShowVideo.
	/// </summary>
	public System.Action onVideoWatched;
	/// <summary>
	/// Raised when the game-over interstitial closes, or at once by ShowADsGameover when no
	/// interstitial is loaded.
	/// </summary>
	public System.Action onInterstitialClosed;
	
	private RewardBasedVideoAd rewardVideoBase;
	private InterstitialAd interstitialGameover;
	private BannerView bannerView;

	/// <summary>
	/// Filled in LoadFirebaseValues and handed to Remote Config as the values used until a fetch is
	/// activated.
	/// </summary>
	private Dictionary<string, object> defaultValues;

	public bool ignoreNextAd;
	public bool showAdsOnNextLevel;

    /// <summary>
    /// Makes Play Games the active Social platform, so the later Social.localUser and
    /// Social.ReportScore calls go through it; Start runs this before anything authenticates.
    /// </summary>
    private void StartLeaderBoards()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
        .Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    private void Autenticate()
    {
        // The result is ignored; ShowLeaderBoards and ReportScore check
        // Social.localUser.authenticated themselves.
        Social.localUser.Authenticate(success => { });
    }

    private void AutenticateAndShowLeaderboard()
    {
        Social.localUser.Authenticate(success => {
            if(success)
            {
                ShowLeaderBoards();
            }
        });
    }

    /// <summary>
    /// The stored Highscore is reported first, and the leaderboard UI opens only if that report
    /// succeeds. When not signed in, it authenticates and re-enters this method on success; a
    /// failed sign-in ends the attempt silently.
    /// </summary>
    public void ShowLeaderBoards()
    {
        if(Social.localUser.authenticated)
        {
            Social.ReportScore(PlayerPrefs.GetInt("Highscore", 0), "YOUR_LEADERBOARD_ID", success =>
            {
                if (success)
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
                }
            });
        }
        else
        {
            AutenticateAndShowLeaderboard();
        }
    }

    /// <summary>
    /// Does nothing when not signed in, and the report's outcome is ignored.
    /// </summary>
    public void ReportScore()
    {
        if(Social.localUser.authenticated)
        {
            Social.ReportScore(PlayerPrefs.GetInt("Highscore", 0), "YOUR_LEADERBOARD_ID", success => { });
        }
    }

    private void Awake()
	{
		//Check if there is already an instance of PluginsManager
		if (instance == null)
			//if not, set it to this.
			instance = this;
	}

    /// <summary>
    /// Lowers the SHOW_RATE_AGAIN counter once per launch and never below zero, for example 3
    /// becomes 2 and 0 stays 0.
    /// </summary>
    private void UpdateShowRateAgain()
    {
        int rateAgainValue = PlayerPrefs.GetInt("SHOW_RATE_AGAIN", 0);
        if(rateAgainValue > 0)
        {
            rateAgainValue--;
        }
        PlayerPrefs.SetInt("SHOW_RATE_AGAIN", rateAgainValue);
    }

	private void Start()
	{
        // The daily reward is only considered once CLOSE_TUTORIAL has been set to 1.
        if(PlayerPrefs.GetInt("CLOSE_TUTORIAL", 0) == 1)
        {
            DailyReward();
        }

        UpdateShowRateAgain();

        StartLeaderBoards();

        // Keeps this object alive when PlayTheGame loads scene 1, so instance and the ad objects
        // stay usable there.
        DontDestroyOnLoad(gameObject);

        if (!Application.isEditor)
        {
            ChangePrivacy();
            StartFirebase();
        }
        ignoreNextAd = false;

        // In the editor neither Firebase nor ads run, and nothing else would call PlayTheGame, so
        // the game is started directly.
        if (Application.isEditor)
        {
            PlayTheGame();
        }
    }

    /// <summary>
    /// The first run reads the default of -1000, which no day of the year equals, so the flag is
    /// set. Later it is set whenever the day of the year differs from the last saved one. This
    /// method only sets DAILY_REWARD to 1 and never clears it.
    /// </summary>
    private void DailyReward()
    {
        DateTime thisDay = DateTime.Now;
        int day = thisDay.DayOfYear;

        if(PlayerPrefs.GetInt("DAY_LAST_PLAY", -1000) != day)
        {
            PlayerPrefs.SetInt("DAILY_REWARD", 1);
        }

        PlayerPrefs.SetInt("DAY_LAST_PLAY", day);

    }

    void PlayTheGame()
	{
        Autenticate();

		NGUITools.SetActive(loading, true);
		// Loads build index 1 in the background and lets it activate as soon as it is ready, while
		// the loading object is shown.
		UnityEngine.AsyncOperation async = Application.LoadLevelAsync(1);
		async.allowSceneActivation = true;

		AnalyticsTime();
	}

    private void StartFirebase()
    {
        // Ads start on both paths, either after Remote Config is handled or directly when
        // dependencies are missing.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                LoadFirebaseValues();
            }
            else
            {
                Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                StartAds();
                // Firebase Unity SDK is not safe to use here.
            }
        });
    }

    private void LoadFirebaseValues()
    {
        // Set default values
        defaultValues = new Dictionary<string, object>();
        defaultValues.Add("WATER_SPEED", 0.5f);
        defaultValues.Add("RATE_MIN_LEVEL", 7);
        defaultValues.Add("BALL_SPEED", 1.7f);
        defaultValues.Add("LEVEL_BONUS_PERCENT", 0.5f);
        defaultValues.Add("MAX_WATER_SPEED", 1.2f);
        defaultValues.Add("WATER_SPEED_BY_LEVEL", 0.02f);
        defaultValues.Add("RATE_LATER_MIN_LAUNCHES", 4);
        defaultValues.Add("COINS_ON_LEVEL_FINISHED", 20);
        defaultValues.Add("COINS_ON_REWARDED_VIDEO", 50);
        defaultValues.Add("SKINS_PRICE", 200);
        defaultValues.Add("DISABLE_SPLASH_ADS", 0);
        defaultValues.Add("DAILY_REWARD_COINS", 10);

        FirebaseRemoteConfig.SetDefaults(defaultValues);

        // The continuation does not inspect the fetch task. It activates, copies the values to
        // PlayerPrefs and starts ads whatever the fetch outcome was.
        System.Threading.Tasks.Task fetchTask =
        FirebaseRemoteConfig.FetchAsync().ContinueWith(task =>
        {
            FirebaseRemoteConfig.ActivateFetched();
            RefrectProperties();
            StartAds();
        });

        // Incoming messages are only logged.
        FirebaseMessaging.MessageReceived += (sender, args) =>
        {
            Debug.Log("Message received");
        };
    }

    /// <summary>
    /// Copies each Remote Config value into PlayerPrefs, where ScoreManager and other scripts read
    /// them with fallbacks that match the defaults above. Every value is read as a double; integer
    /// settings are truncated by the cast, so 7.9 would become 7.
    /// </summary>
    private void RefrectProperties()
    {
        float waterSpeed = (float)FirebaseRemoteConfig.GetValue("WATER_SPEED").DoubleValue;
        int rateMinLevel = (int)FirebaseRemoteConfig.GetValue("RATE_MIN_LEVEL").DoubleValue;
        float ballSpeed = (float)FirebaseRemoteConfig.GetValue("BALL_SPEED").DoubleValue;
        float levelBonusPercent = (float)FirebaseRemoteConfig.GetValue("LEVEL_BONUS_PERCENT").DoubleValue;
        float maxWaterSpeed = (float)FirebaseRemoteConfig.GetValue("MAX_WATER_SPEED").DoubleValue;
        float waterSpeedByLevel = (float)FirebaseRemoteConfig.GetValue("WATER_SPEED_BY_LEVEL").DoubleValue;
        int rateLaterMinLaunches = (int)FirebaseRemoteConfig.GetValue("RATE_LATER_MIN_LAUNCHES").DoubleValue;
        int coinsOnLevelFinished = (int)FirebaseRemoteConfig.GetValue("COINS_ON_LEVEL_FINISHED").DoubleValue;
        int coinsOnRewardedVideo = (int)FirebaseRemoteConfig.GetValue("COINS_ON_REWARDED_VIDEO").DoubleValue;
        int skinsPrice = (int)FirebaseRemoteConfig.GetValue("SKINS_PRICE").DoubleValue;
        int disableSplashAds = (int)FirebaseRemoteConfig.GetValue("DISABLE_SPLASH_ADS").DoubleValue;
        int dailyRewardCoins = (int)FirebaseRemoteConfig.GetValue("DAILY_REWARD_COINS").DoubleValue;

        PlayerPrefs.SetFloat("WATER_SPEED", waterSpeed);
        PlayerPrefs.SetInt("RATE_MIN_LEVEL", rateMinLevel);
        PlayerPrefs.SetFloat("BALL_SPEED", ballSpeed);
        PlayerPrefs.SetFloat("LEVEL_BONUS_PERCENT", levelBonusPercent);
        PlayerPrefs.SetFloat("MAX_WATER_SPEED", maxWaterSpeed);
        PlayerPrefs.SetFloat("WATER_SPEED_BY_LEVEL", waterSpeedByLevel);
        PlayerPrefs.SetInt("RATE_LATER_MIN_LAUNCHES", rateLaterMinLaunches);
        PlayerPrefs.SetInt("COINS_ON_LEVEL_FINISHED", coinsOnLevelFinished);
        PlayerPrefs.SetInt("COINS_ON_REWARDED_VIDEO", coinsOnRewardedVideo);
        PlayerPrefs.SetInt("SKINS_PRICE", skinsPrice);
        PlayerPrefs.SetInt("DISABLE_SPLASH_ADS", disableSplashAds);
        PlayerPrefs.SetInt("DAILY_REWARD_COINS", dailyRewardCoins);
    }

    /// <summary>
    /// Initializes the ads SDK and hooks the reward handler onto the shared rewarded-video
    /// instance.
    /// </summary>
    private void StartAds()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);

        rewardVideoBase = RewardBasedVideoAd.Instance;

        rewardVideoBase.OnAdRewarded += this.HandleRewardBasedVideoRewarded;

        // A DISABLE_SPLASH_ADS of 0, which is also the value when the key is missing, shows the
        // splash interstitial. Any other value starts the game immediately.
        if (PlayerPrefs.GetInt("DISABLE_SPLASH_ADS", 0) == 0)
        {
            RequestInterstitialStartGame();
        }
        else
        {
            PlayTheGame();
        }

        // The banner is requested on both paths and hidden right after loading, until ShowBanner
        // is called.
        RequestBannerMoreGames();
    }

    private void RequestBannerMoreGames()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(GetRequest());
        bannerView.Hide();
    }

    private void RequestInterstitialStartGame()
    {
        string adUnitId = "YOUR_START_INTERSTITIAL_AD_UNIT_ID";

        // The interstitial lives only in this local variable; it shows itself when loaded, and
        // closing it or failing to load both lead to PlayTheGame.
        InterstitialAd interstitial = new InterstitialAd(adUnitId);
        interstitial.LoadAd(GetRequest());
        interstitial.OnAdLoaded += (sender, args) => {
            interstitial.Show();
        };

        interstitial.OnAdClosed += (sender, args) =>
        {
            PlayTheGame();
        };
        interstitial.OnAdFailedToLoad += (sender, args) =>
        {
            PlayTheGame();
        };
    }

    /// <summary>
    /// With privacy set to 1, the request adds "npa" = "1" to ask for non-personalized ads and
    /// marks GDPR as required for AdColony mediation. Any other value sends a plain request.
    /// </summary>
    private AdRequest GetRequest()
    {
        AdRequest request;
        if (PlayerPrefs.GetInt("privacy", 0) == 1)
        {
            GoogleMobileAds.Api.Mediation.AdColony.AdColonyMediationExtras extras = new GoogleMobileAds.Api.Mediation.AdColony.AdColonyMediationExtras();
            extras.SetGDPRRequired(true);
            extras.SetGDPRConsentString("0");

            request = new AdRequest.Builder().AddMediationExtras(extras).AddExtra("npa", "1").Build();
        }
        else
        {
            request = new AdRequest.Builder().Build();
        }

        return request;
    }

    /// <summary>
    /// Destroys the previous game-over interstitial before loading a new one, so only one is held.
    /// ShowADsGameover reads this field, so this must be called before it.
    /// </summary>
    public void RequestInterstitialGameOver()
    {
        string adUnitId = "YOUR_GAMEOVER_INTERSTITIAL_AD_UNIT_ID";

        if (interstitialGameover != null)
        {
            interstitialGameover.Destroy();
        }
        interstitialGameover = new InterstitialAd(adUnitId);
        interstitialGameover.LoadAd(GetRequest());
        interstitialGameover.OnAdClosed += (sender, args) =>
        {
            if(onInterstitialClosed != null)
            {
                onInterstitialClosed();
            }
        };
    }

    /// <summary>
    /// This method and RequestVideoCoins load into the same RewardBasedVideoAd with different ad
    /// units, so whichever was called last decides what ShowVideo plays.
    /// </summary>
    public void RequestVideo()
    {
        if (Application.isEditor)
        {
            return;
        }
        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
        rewardVideoBase.LoadAd(GetRequest(), adUnitId);
    }

    public void RequestVideoCoins()
    {
        if (Application.isEditor)
        {
            return;
        }
        string adUnitId = "YOUR_REWARDED_COINS_AD_UNIT_ID";
        rewardVideoBase.LoadAd(GetRequest(), adUnitId);
    }

    /// <summary>
    /// The reward amount and type are not used; only the callback is forwarded.
    /// </summary>
    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if(onVideoWatched == null)
        {
            return;
        }

        onVideoWatched();
    }

    /// <summary>
    /// Always false in the editor, where RequestVideo never loads anything.
    /// </summary>
    public bool CheckIfVideoIsReady()
    {
        if (Application.isEditor)
        {
            return false;
        }
        return rewardVideoBase.IsLoaded();
    }

    public void ShowVideo()
    {
        if (rewardVideoBase.IsLoaded())
        {
            rewardVideoBase.Show();
        }
    }

    /// <summary>
    /// When nothing is loaded, the closed callback runs immediately, so the caller's game-over flow
    /// continues either way.
    /// </summary>
    public void ShowADsGameover()
    {
        if(interstitialGameover.IsLoaded())
        {
            interstitialGameover.Show();
        }
        else
        {
            if(onInterstitialClosed != null)
            {
                onInterstitialClosed();
            }
        }
    }

    public void ShowBanner()
    {
        if (Application.isEditor)
        {
            return;
        }
        bannerView.Show();
    }

    public void HideBanner()
    {
        if (Application.isEditor)
        {
            return;
        }
        bannerView.Hide();
    }

    public void AnalyticsScore(int score)
    {
        // Appending the score to string.Empty turns the int into the string that user properties
        // need.
        FirebaseAnalytics.SetUserProperty("MAX_SCORE", string.Empty + score);
    }

    public void AnalyticsTutorialCompleted()
    {
        FirebaseAnalytics.SetUserProperty("TUTORIAL_COMPLETED", "true");
    }

    public void AnalyticsCurrentLevel(int level)
    {
        FirebaseAnalytics.SetUserProperty("CURRENT_LEVEL", string.Empty + level);
    }

    public void AnalyticsCurrentSkin(int skin)
    {
        FirebaseAnalytics.SetUserProperty("CURRENT_SKIN", string.Empty + skin);
    }

    public void AnalyticsEventResetLevels(int currentLevel)
    {
        FirebaseAnalytics.LogEvent("RESET_LEVELS", "LEVEL", currentLevel);
    }

    public void AnalyticsEventWinLevel(int currentLevel)
    {
        FirebaseAnalytics.LogEvent("WIN_LEVEL", "LEVEL", currentLevel);
    }

    public void AnalyticsEventLossLevel(int currentLevel)
    {
        FirebaseAnalytics.LogEvent("LOSS_LEVEL", "LEVEL", currentLevel);
    }

    public void AnalyticsEventContinueLevel(int currentLevel)
    {
        FirebaseAnalytics.LogEvent("CONTINUE_LEVEL", "LEVEL", currentLevel);
    }

    public void AnalyticsEventRestartLevel(int currentLevel)
    {
        FirebaseAnalytics.LogEvent("RESTART_LEVEL", "LEVEL", currentLevel);
    }

    public void AnalyticsEventStartLevel(int currentLevel)
    {
        FirebaseAnalytics.LogEvent("START_LEVEL", "LEVEL", currentLevel);
    }

    public void AnalyticsEventSkinAcess()
    {
        FirebaseAnalytics.LogEvent("SKINS_ACCESS");
    }

    public void AnalyticsEventMenuAcess()
    {
        FirebaseAnalytics.LogEvent("MENU_ACCESS");
    }

    public void AnalyticsEventRate(int currentLevel)
    {
        FirebaseAnalytics.LogEvent("RATE", "LEVEL", currentLevel);
    }

    public void AnalyticsEventShare()
    {
        FirebaseAnalytics.LogEvent("SHARE");
    }

    /// <summary>
    /// Both skin numbers are widened to long for the Parameter constructor.
    /// </summary>
    public void AnalyticsEventSkinChange(int oldSkin, int newSkin)
    {
        Parameter[] parameters = {
          new Parameter("OLD_SKIN", (long)oldSkin),
          new Parameter("NEW_SKIN", (long)newSkin)
        };

        FirebaseAnalytics.LogEvent("SKIN_CHANGE", parameters);
    }

    public void AnalyticsTime()
    {
        DateTime thisDay = DateTime.Now;
        int day = thisDay.DayOfYear;

        // Stores only the day of the year, from 1 to 366, without the year.
        FirebaseAnalytics.SetUserProperty("LAST_GAME_ACCESS", string.Empty + day);
    }

    /// <summary>
    /// Reads the same privacy key as GetRequest. A value of 0 grants Unity Ads consent and enables
    /// analytics collection; any other value turns both off.
    /// </summary>
    public void ChangePrivacy()
    {
        //0 - ADS
        //1 - NON ADS

        if(PlayerPrefs.GetInt("privacy", 0) == 0)
        {
            GoogleMobileAds.Api.Mediation.UnityAds.UnityAds.SetGDPRConsentMetaData(true);
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        }
        else
        {
            GoogleMobileAds.Api.Mediation.UnityAds.UnityAds.SetGDPRConsentMetaData(false);
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
        }

    }
}
