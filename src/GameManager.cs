/*
 * Drives one level as a state machine. Start runs setup and wires the events from the baskets, the
 * timer and the score. Update then passes per-frame work to the subsystems that suit the current
 * state. Settings such as the current level, coins, continues, the rating flags and the daily
 * reward are kept in PlayerPrefs, and the same scene is reloaded to restart, continue or go to the
 * next level. Ads and analytics go through PluginsManager.instance, which must exist before
 * OnEnable runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum GameState
{
    START,
    INGAME,
    GAME_OVER,
    LEVEL_PASSED
}

public class GameManager : MonoBehaviour
{
    public ReliefControl reliefControl;
    public TimerManager timerManager;
    public ScoreManager scoreManager;
    public BonusBar bonus;
    public Cesta[] cesta;
    public GameObject levelPassedWindow, gameOverWindow;
    public GameObject contineButton;
    public Transform GameOverLabel;
    public GameObject menu4Buttons;
    public GameObject menu3Buttons;
    public GameObject menu3ButtonsFreeSkin;
    public GameObject menu3ButtonsStart;
    public GameObject trapZones;
    public GameObject[] skinsAlert;
    public SkinsList skinsList;
    public GameObject dailyRewardMenu;
    public TweenAlpha fadeScreen;
    public PlayTweenGroup rateWindow;
    public GetMoreCoins getMoreCoins;
    private AudioSource _music;

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a reloaded scene does not leave handlers on
        // the old manager.
        PluginsManager.instance.onVideoWatched += RewardFromVideoAD;
        PluginsManager.instance.onInterstitialClosed += HideBlackScreen;
    }

    private void OnDisable()
    {
        PluginsManager.instance.onVideoWatched -= RewardFromVideoAD;
        PluginsManager.instance.onInterstitialClosed -= HideBlackScreen;
    }

    /// <summary>
    /// Called straight from Start when no ad is due, or as the callback when an interstitial
    /// closes. Either way it fades in, requests the next interstitial and shows the banner half a
    /// second later.
    /// </summary>
    private void HideBlackScreen()
    {
        fadeScreen.PlayForward();

        RequestADsGameOver();

        Invoke("ShowBanner", 0.5f);
    }

    private void ShowBanner()
    {
        PluginsManager.instance.ShowBanner();
    }

    private void RequestADsGameOver()
    {
        PluginsManager.instance.RequestInterstitialGameOver();
    }



    //Se tiver coins o suficiente para comprar uma skin, mostrar o alerta 
    public void SkinsAlert()
    {
        // For example, 250 coins with a price of 200 and a skin still locked turns every alert on.
        if (PlayerPrefs.GetInt("Coins", 0) >= PlayerPrefs.GetInt("SKINS_PRICE", 200) && !skinsList.CheckIfAllSkinsAreUnlocked())
        {
            for (int i = 0; i < skinsAlert.Length; i++)
            {
                NGUITools.SetActive(skinsAlert[i], true);
            }
        }
        else
        {
            for (int i = 0; i < skinsAlert.Length; i++)
            {
                NGUITools.SetActive(skinsAlert[i], false);
            }
        }
    }

    private void ShowDailyRewardMenu()
    {
        if (PlayerPrefs.GetInt("DAILY_REWARD", 0) == 1)
        {
            NGUITools.SetActive(dailyRewardMenu, true);
        }
    }




    private GameState _gameState;

    public GameState GetGameState()
    {
        return _gameState;
    }

    void Start()
    {
        // The flag is cleared once the ad is used, so one request set by Restart or
        // ChangeToNextLevel shows at most one ad.
        if (PluginsManager.instance.showAdsOnNextLevel)
        {
            PluginsManager.instance.ShowADsGameover();
            PluginsManager.instance.showAdsOnNextLevel = false;
        }
        else
        {
            HideBlackScreen();
        }

        ShowDailyRewardMenu();

        // Se tiver Skins para desbloquear mostrar o alert
        SkinsAlert();

        PluginsManager.instance.RequestVideoCoins();

        //Enviar eventos de analytics
        PluginsManager.instance.AnalyticsCurrentLevel(PlayerPrefs.GetInt("CurrentLevel", 1));
        PluginsManager.instance.AnalyticsEventMenuAcess();

        // The rating window waits while a daily reward is pending, so the two do not open
        // together. The flag is cleared once the window is shown.
        if (PlayerPrefs.GetInt("SHOULD_DISPLAY_RATE", 0) == 1 && PlayerPrefs.GetInt("DAILY_REWARD", 0) == 0)
        {
            rateWindow.PlayTweenGroup0();
            PlayerPrefs.SetInt("SHOULD_DISPLAY_RATE", 0);
        }


        //Velocidade das bolas
        Time.timeScale = PlayerPrefs.GetFloat("BALL_SPEED", 1.7f);
        PluginsManager.instance.AnalyticsEventStartLevel(PlayerPrefs.GetInt("CurrentLevel", 1));

        // Subsystems are reset before the handlers below are attached, so setup cannot trigger
        // them.
        _gameState = GameState.START;
        scoreManager.Initialize();
        timerManager.Initialize();
        bonus.Initialize();
        reliefControl.Initialize();

        SetAllCestasToBallList();

        ShowMunuButtons();

        // Each handler checks for INGAME, so baskets, the timer or the score firing after game
        // over or a passed level are ignored.
        for (int i = 0; i < cesta.Length; i++)
            cesta[i].onScore += (p_bonus) =>
            {
                if (_gameState == GameState.INGAME)
                {
                    // The message index also selects the extra time. A "cubo" hit always uses 6
                    // instead.
                    int id = bonus.ShowScoreMensage();
                    scoreManager.UpdateScoreInGame(p_bonus, id);

                    if (p_bonus)
                        id = 6;

                    timerManager.ExtraTime(id);
                }
            };

        timerManager.onTimeIsUp += () =>
        {
            if (_gameState == GameState.INGAME)
            {
                bonus.HideMensages();
                _gameState = GameState.GAME_OVER;
                // _music exists here because INGAME is only set in StartLevel, which calls
                // PlayMusic.
                _music.Stop();
                timerManager.HideTimer();
                scoreManager.GameOverScore();
                bonus.DisableBonus();
                // Clearing the shared basket list drops every basket from Ball._redesReference.
                Ball._redesReference = null;
                NGUITools.SetActive(gameOverWindow, true);
            }
        };

        scoreManager.onBonusProgressReached += () =>
        {
            if (_gameState == GameState.INGAME)
                bonus.ActivateBonus();
        };

        scoreManager.onLevelPassed += () =>
        {
            if (_gameState == GameState.INGAME)
            {
                bonus.HideMensages();

                _gameState = GameState.LEVEL_PASSED;

                _music.Stop();
                timerManager.HideTimer();
                scoreManager.LevelPassed();
                bonus.DisableBonus();
                Ball._redesReference = null;
                NGUITools.SetActive(levelPassedWindow, true);
            }

        };
    }

    void SetAllCestasToBallList()
    {
        // A new list is built on each load, which replaces any list a previous scene left in
        // Ball._redesReference.
        Ball._redesReference = new List<Transform>();
        for (int i = 0; i < cesta.Length; i++)
        {
            Ball._redesReference.Add(cesta[i].transform);
        }
    }

    void ShowMunuButtons()
    {
        // All menus are hidden first, so at most one of the four is visible at the end.
        NGUITools.SetActive(menu4Buttons, false);
        NGUITools.SetActive(menu3Buttons, false);
        NGUITools.SetActive(menu3ButtonsFreeSkin, false);
        NGUITools.SetActive(menu3ButtonsStart, false);

        // Priority order: a pending daily reward shows no menu, then a rating request, then the
        // tutorial menus, then the normal three-button menu.
        if (PlayerPrefs.GetInt("DAILY_REWARD", 0) == 0)
        {
            if (PlayerPrefs.GetInt("SHOW_RATE_AGAIN", 0) > 0 && PlayerPrefs.GetInt("RATE_FINISHED", 0) == 0)
            {
                NGUITools.SetActive(trapZones, true);
                NGUITools.SetActive(menu4Buttons, true);
            }
            else if (PlayerPrefs.GetInt("CLOSE_TUTORIAL", 0) == 0)
            {
                // On level 2 the tutorial menu offers a free skin and hides the trap zones.
                if (PlayerPrefs.GetInt("CurrentLevel", 1) == 2)
                {
                    NGUITools.SetActive(menu3ButtonsFreeSkin, true);
                    NGUITools.SetActive(trapZones, false);
                }
                else
                {
                    NGUITools.SetActive(menu3ButtonsStart, true);
                }
            }
            else
            {
                NGUITools.SetActive(trapZones, true);
                NGUITools.SetActive(menu3Buttons, true);
            }
        }
        else
        {
            NGUITools.SetActive(trapZones, false);
        }
    }

    public void StartLevel()
    {
        NGUITools.SetActive(menu4Buttons, false);
        NGUITools.SetActive(menu3Buttons, false);
        NGUITools.SetActive(menu3ButtonsStart, false);
        NGUITools.SetActive(menu3ButtonsFreeSkin, false);

        _gameState = GameState.INGAME;
        PlayMusic();
        PluginsManager.instance.RequestVideo();
    }

    public void ActivateContinueButton()
    {
        timerManager.ActivateContinueTimer();
    }

    public void ResetAll()
    {
        PluginsManager.instance.AnalyticsEventResetLevels(PlayerPrefs.GetInt("CurrentLevel", 1));
        PlayerPrefs.SetInt("CurrentLevel", 1);
        PlayerPrefs.SetInt("Coins", 0);
        Restart();
    }

    void Update()
    {
        // START does nothing each frame, so play waits for StartLevel.
        switch (_gameState)
        {
            case GameState.START:

                break;
            case GameState.INGAME:
                bonus.UpdateInGame();
                timerManager.UpdateInGame();
                reliefControl.UpdateInGame();
                for (int i = 0; i < cesta.Length; i++)
                {
                    cesta[i].UpdateInGame();
                }
                break;
            case GameState.GAME_OVER:

                timerManager.UpdateContinueButton();
                timerManager.UpdateWaterGameOver();
                break;
            case GameState.LEVEL_PASSED:

                timerManager.UpdateWaterLevelPassed();
                break;
        }
    }

    void FixedUpdate()
    {
        // Runs in every state, not only INGAME.
        reliefControl.FixedUpdateInGame();
    }

    public void PlayMusic()
    {
        _music = AudioManager.PLAY(transform, "Musica", 0.12f);
        _music.loop = true;
    }

    public void Restart()
    {
        PluginsManager.instance.AnalyticsEventRestartLevel(PlayerPrefs.GetInt("CurrentLevel", 1));
        PluginsManager.instance.ignoreNextAd = false;
        // Restores the single continue that GetMyReward uses up.
        PlayerPrefs.SetInt("Continues", 1);
        // For example, level 6 with SHOW_RATE_AGAIN at 0 and no rating yet asks for the rating
        // window on reload instead of an ad.
        if (PlayerPrefs.GetInt("CurrentLevel", 1) >= PlayerPrefs.GetInt("RATE_MIN_LEVEL", 5) && PlayerPrefs.GetInt("SHOW_RATE_AGAIN", 0) <= 0 && PlayerPrefs.GetInt("RATE_FINISHED", 0) == 0)
        {
            PlayerPrefs.SetInt("SHOULD_DISPLAY_RATE", 1);
        }
        else
        {
            PluginsManager.instance.showAdsOnNextLevel = true;
        }
        PluginsManager.instance.HideBanner();

        // Reloading the active scene restarts the level. The level number itself is kept in
        // PlayerPrefs.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void ChangeToNextLevel()
    {
        PluginsManager.instance.AnalyticsEventWinLevel(PlayerPrefs.GetInt("CurrentLevel", 1));
        // No ad after levels 1 and 2, and none right after a level continued through a rewarded
        // video.
        if (PlayerPrefs.GetInt("CurrentLevel", 1) > 2 && !PluginsManager.instance.ignoreNextAd)
        {
            PluginsManager.instance.showAdsOnNextLevel = true;
        }
        PluginsManager.instance.ignoreNextAd = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void NextLevel()
    {
        Invoke("ChangeToNextLevel", 5);

    }

    void RewardFromVideoAD()
    {
        // The reward is handled 0.1 seconds later in GetMyReward and not inside the plugin
        // callback.
        Invoke("GetMyReward", 0.1f);
    }

    void GetMyReward()
    {
        // When the coins panel is closed, the reward counts as a continue. Continues drops to 0,
        // so ShowContinue will not offer it again, and ignoreNextAd skips the next level ad.
        if (!getMoreCoins.gameObject.activeSelf)
        {
            PluginsManager.instance.HideBanner();
            PluginsManager.instance.AnalyticsEventContinueLevel(PlayerPrefs.GetInt("CurrentLevel", 1));
            PlayerPrefs.SetInt("Continues", 0);
            PluginsManager.instance.ignoreNextAd = true;
            scoreManager.Continue();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            getMoreCoins.GetReward();
        }
    }

    public void ShowVideo()
    {
        PluginsManager.instance.ShowVideo();
    }

    public void ShowContinue()
    {
        // A continue is only offered when a video is ready and one is still unused. Otherwise the
        // game over label moves down to fill the space.
        if (PluginsManager.instance.CheckIfVideoIsReady() && PlayerPrefs.GetInt("Continues", 1) > 0)
        {
            Invoke("DelayToShowContinue", 1f);
        }
        else
        {
            GameOverLabel.transform.localPosition = new Vector3(0, -112, 0);
        }
    }

    void DelayToShowContinue()
    {
        contineButton.SetActive(true);
    }

    public void RateLater()
    {
        int numMinLaunchesLater = PlayerPrefs.GetInt("RATE_LATER_MIN_LAUNCHES", 4);
        // A value above zero makes ShowMunuButtons pick the four-button menu and stops Restart
        // from asking for a rating.
        PlayerPrefs.SetInt("SHOW_RATE_AGAIN", numMinLaunchesLater);
        ShowMunuButtons();
    }

    public void ShowScoreboard()
    {
        PluginsManager.instance.ShowLeaderBoards();
    }

    public void CloseTutorial()
    {
        ShowMunuButtons();
    }

    public void CloseDailyReward()
    {
        PlayerPrefs.SetInt("DAILY_REWARD", 0);
        ShowMunuButtons();
    }

    public void OpenSkinAnalytics()
    {
        PluginsManager.instance.AnalyticsEventSkinAcess();
    }

    public void RateApp()
    {
        PluginsManager.instance.AnalyticsEventRate(PlayerPrefs.GetInt("CurrentLevel", 1));
        // Setting this permanently turns off the rating menu and the rating prompt.
        PlayerPrefs.SetInt("RATE_FINISHED", 1);
        ShowMunuButtons();
        // Opens the app's store page.
        Application.OpenURL("market://details?id=com.miretia.dunktower");

    }
}
