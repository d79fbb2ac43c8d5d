/*
 * Plays each job of the game end to end through the Play host and checks saved PlayerPrefs, label
 * texts, shown objects, audio sources and printed output. Each test starts with Play.Launch, which
 * takes preset PlayerPrefs pairs, then drives the game with command strings such as click, score,
 * cube, down, up, toggle and wait. Results are read back through Play.Text, Play.Shown, Play.Find,
 * Play.Get and Play.Output or Play.Printed. Where only new output matters, a test calls
 * Play.Printed once and discards the result, then checks what the next call returns.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test for each job of the game, played through the host's scenes and commands.</summary>
public class JobTests
{
    /// <summary>
    /// Day of the year on the test machine. Job02, which presets DAY_LAST_PLAY to it, expects no
    /// daily reward menu, while Job12, which leaves it unset, expects one.
    /// </summary>
    static readonly int today = DateTime.Now.DayOfYear;

    /// <summary>
    /// A missing key reads as 0, the default of PlayerPrefs.GetInt.
    /// </summary>
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// A label that is not a plain integer makes int.Parse throw, which fails the test.
    /// </summary>
    static int Number(string label) => int.Parse(Play.Text(label));

    /// <summary>
    /// Finds the first object whose AudioSource has a clip of that name; the null checks skip
    /// objects with no AudioSource or no clip, and First throws when nothing matches.
    /// </summary>
    static AudioSource Source(string clip) =>
        Engine.Objects.Select(o => o.GetComponent<AudioSource>()).First(s => s?.clip?.name == clip);

    /// <summary>Plays a level-2 round from the start until its timer runs out.</summary>
    static void PlayUntilGameOver()
    {
        Play.Launch(("CurrentLevel", 2));
        // One score at level 2 is worth 2 points, as Job03 shows, and it is the whole score of the
        // round, so Job05 expects a highscore of 2.
        Play.Run("click GameManager StartLevel", "score 0", "wait 30");
        Assert.True(Play.Get<TweenScale>("TimerLabel").enabled);
        Assert.Equal(1, Play.Get<Animator>("Water").GetInteger("State"));
        // After 30 seconds the timer label's scale tween and water state 1 are expected; the
        // further 10 seconds let the round run out.
        Play.Run("wait 10");
    }

    [Fact]
    public void Job01_Launch()
    {
        // SHOW_RATE_AGAIN goes in as 3 and is expected back as 2.
        Play.Launch(("CLOSE_TUTORIAL", 1), ("SHOW_RATE_AGAIN", 3));
        Assert.Equal(1, Pref("DAILY_REWARD"));
        Assert.Equal(2, Pref("SHOW_RATE_AGAIN"));
        // Launch alone is expected to sign the player in and store RATE_MIN_LEVEL 7 and
        // COINS_ON_REWARDED_VIDEO 50.
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(7, Pref("RATE_MIN_LEVEL"));
        Assert.Equal(50, Pref("COINS_ON_REWARDED_VIDEO"));
        string o = Play.Output;
        Assert.Contains("[ads] GDPR consent True", o);
        Assert.Contains("[analytics] collection enabled", o);
        Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID hidden", o);
        // IndexOf gives -1 when the text is missing, so an InRange check starting at 0 also
        // requires the splash interstitial to be printed at all, and to come before the
        // CURRENT_LEVEL property.
        int splash = o.IndexOf("interstitial YOUR_START_INTERSTITIAL_AD_UNIT_ID shown");
        Assert.InRange(splash, 0, o.IndexOf("property CURRENT_LEVEL=1"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Job02_GameSceneSetUp()
    {
        Play.Launch(("CurrentLevel", 5), ("Coins", 300), ("CLOSE_TUTORIAL", 1), ("DAY_LAST_PLAY", today), ("Score", 40), ("Progress", 2));
        var bkg = Play.Get<BKGManager>("BKGManager");
        Assert.Equal(bkg.colors[1], Play.Get<Camera>("Main Camera").backgroundColor);
        Assert.Equal(bkg.colors[1], bkg.waterMaterial.GetColor("_color"));
        Assert.Equal(bkg.groundColors[0], bkg.groundMaterial.color);
        // (0, 0, -1) is where a 90-degree turn about the up axis sends Vector3.right in the stub's
        // maths: with w and the y part both about 0.707, t is (0, 0, -1.41), t·w is (0, 0, -1),
        // and the second cross product is (-1, 0, 0), so (1, 0, 0) becomes (0, 0, -1).
        Assert.Equal(new Vector3(0, 0, -1), bkg.cenario.right);
        Assert.True(Play.Shown("Background1") && Play.Shown("TapIcon1") && Play.Shown("Base0"));
        Assert.True(Play.Shown("SmallBasket"));
        Assert.True(Play.Shown("Menu3Buttons") && Play.Shown("SkinsAlert"));
        Assert.False(Play.Shown("DailyRewardMenu") || Play.Shown("RateWindow") || Play.Shown("Menu4Buttons"));
        Assert.Equal(1.7f, Time.timeScale);
        // The five labels are compared as one tuple, so a failure reports all five texts at once.
        Assert.Equal(("40", "level 5", "8", "300", "30"),
            (Play.Text("ScoreLabel"), Play.Text("LevelLabel"), Play.Text("ProgressLabel"), Play.Text("CoinsLabel"), Play.Text("TimerLabel")));
    }

    [Fact]
    public void Job03_PlayALevel()
    {
        Play.Launch(("CurrentLevel", 2));
        Play.Run("click GameManager StartLevel", "wait 0.1");
        Assert.Contains("play Musica", Play.Printed());
        Assert.True(Source("Musica").loop);
        // (540, 960) is the centre of the 1080 by 1920 screen that Engine.Reset sets; holding it
        // is expected to shake the camera, play Quake and raise the ground above 0.5.
        Play.Run("down 540 960", "wait 0.5");
        Assert.Equal("Shake", Play.Get<Animator>("Main Camera").state);
        Assert.Contains("play Quake", Play.Printed());
        Assert.True(Play.Find("Ground").transform.position.y > 0.5f);

        Play.Run("up", "bounce 2", "wait 0.2");
        Vector3 toBasket = Play.Find("Cesta2").transform.position - Play.Find("Ball2").transform.position;
        toBasket.y = 0;
        // For unit vectors a dot product above 0.99 leaves about 8 degrees between them; only the
        // basket direction is flattened, so the velocity must also be nearly level to pass.
        Assert.True(Vector3.Dot(Play.Get<Rigidbody>("Ball2").velocity.normalized, toBasket.normalized) > 0.99f);

        Vector3 post = Play.Find("Poste0").transform.position;
        Play.Run("score 0", "wait 0.2", "score 0", "wait 1");
        // Level 2, curve 1.1: 2 points, then 4 with the combo.
        Assert.Equal(6, Number("ScoreLabel"));
        // Each of the two scores is expected to add one coin.
        Assert.Equal(2, Number("CoinsLabel"));
        Assert.Equal("Nice!", Play.Text("MensagemLabel"));
        Assert.True(Play.Get<TimerManager>("TimerManager").CurrentTime > 32);
        // The post is read before the scores and is expected to have moved after them.
        Assert.NotEqual(post, Play.Find("Poste0").transform.position);
    }

    [Fact]
    public void Job04_GoldBallBonus()
    {
        Play.Launch(("CurrentLevel", 4));
        Play.Run("click GameManager StartLevel");
        // Five scores at level 4 are expected to start the gold ball bonus.
        for (int i = 0; i < 5; i++) Play.Run("score 1", "wait 0.1");
        Assert.Contains("play Especial", Play.Output);
        Assert.Equal("Gold Balls 10x PTs", Play.Text("MensagemLabel"));
        Assert.True(Play.Shown("GoldBall0") && Play.Shown("GoldBall2"));

        int before = Number("ScoreLabel");
        Play.Run("cube 1", "wait 0.1");
        Assert.Equal(before + 52, Number("ScoreLabel"));
        Assert.False(Play.Shown("GoldBall0"));
        // With these two hits, three in all, no active object tagged cubo should remain and no
        // FimBonus sound should have played.
        Play.Run("cube 1", "cube 1", "wait 0.1");
        Assert.DoesNotContain(Engine.Objects, o => o.tag == "cubo" && o.activeInHierarchy);
        Assert.DoesNotContain("FimBonus", Play.Output);

        // In a fresh launch the cubes are left alone for 7 seconds, so the bonus must end by
        // itself with FimBonus and the gold balls hidden.
        Play.Launch(("CurrentLevel", 4));
        Play.Run("click GameManager StartLevel");
        for (int i = 0; i < 5; i++) Play.Run("score 1", "wait 0.1");
        Play.Run("wait 7");
        Assert.Contains("play FimBonus", Play.Output);
        Assert.False(Play.Shown("GoldBall1"));
    }

    [Fact]
    public void Job05_TimerWaterAndGameOver()
    {
        PlayUntilGameOver();
        Assert.True(Play.Shown("GameOverWindow") && Play.Shown("ShowNewBest"));
        // The single level-2 score from PlayUntilGameOver is the new best: it is saved, shown and
        // printed as MAX_SCORE.
        Assert.Equal(2, Pref("Highscore"));
        Assert.Equal("2", Play.Text("BestScoreLabel"));
        Assert.Contains("play GameOver", Play.Output);
        Assert.Contains("property MAX_SCORE=2", Play.Output);
        Assert.False(Source("Musica").isPlaying);
        // In play, the water stops at y 5 when the time is out; after the game over it goes on up.
        Assert.True(Play.Find("Water").transform.position.y > 5.5f);
    }

    [Fact]
    public void Job06_ContinueAfterGameOver()
    {
        PlayUntilGameOver();
        // Shows the continue offer and then starts its bar; after 1 second the fill is expected
        // between 0.8 and 0.86, and after 5 more seconds the button's alpha tween has played once.
        Play.Run("click GameManager ShowContinue", "wait 1");
        Assert.True(Play.Shown("ContinueButton"));
        Play.Run("click GameManager ActivateContinueButton", "wait 1");
        Assert.InRange(Play.Get<UISprite>("ContinueBar").fillAmount, 0.8f, 0.86f);
        Play.Run("wait 5");
        Assert.Equal(1, Play.Get<TweenAlpha>("ContinueButton").timesPlayed);

        Play.Printed();
        Play.Run("click GameManager ShowVideo", "wait 1");
        string printed = Play.Printed();
        // The rewarded video must take the place of any interstitial, leave Continues at 0, close
        // the game-over window and keep score 2 and progress 6.
        Assert.Contains("rewarded video YOUR_REWARDED_VIDEO_AD_UNIT_ID shown", printed);
        Assert.DoesNotContain("interstitial", printed);
        Assert.Equal(0, Pref("Continues"));
        Assert.False(Play.Shown("GameOverWindow"));
        Assert.Equal(("2", "6"), (Play.Text("ScoreLabel"), Play.Text("ProgressLabel")));

        // The level won after a continue loads the next one without an interstitial.
        Play.Run("click GameManager StartLevel");
        // Six more scores are expected to win the level.
        for (int i = 0; i < 6; i++) Play.Run("score 0", "wait 0.1");
        // 3.5 seconds cover the change of level, which Job07 shows still reads level 2 after 2
        // seconds.
        Play.Run("click GameManager NextLevel", "wait 3.5");
        Assert.Equal("level 3", Play.Text("LevelLabel"));
        Assert.DoesNotContain("interstitial", Play.Printed());
    }

    [Fact]
    public void Job07_LevelPassed()
    {
        Play.Launch(("CurrentLevel", 2));
        Play.Run("click GameManager StartLevel");
        // Six scores leave CurrentLevel at 2; the seventh is expected to raise it to 3, clear
        // Progress and save the shown score.
        for (int i = 0; i < 6; i++) Play.Run("score 0", "wait 0.1");
        Assert.Equal(2, Pref("CurrentLevel"));
        Play.Run("score 0", "wait 0.1");
        Assert.Equal(3, Pref("CurrentLevel"));
        Assert.Equal(0, Pref("Progress"));
        Assert.Equal(Number("ScoreLabel"), Pref("Score"));
        Assert.Contains("play Vitoria", Play.Output);
        Assert.True(Play.Shown("LevelPassedWindow"));
        Assert.Equal("Level 2", Play.Text("LevelPassedLabel"));

        Play.Run("click ScoreManager GetCoinsEndLevel", "wait 0.1");
        Assert.Equal(7 + 20, Pref("Coins"));
        Play.Printed();
        // The label still shows level 2 two seconds after NextLevel, and level 3 once 1.2 more
        // seconds have passed.
        Play.Run("click GameManager NextLevel", "wait 2");
        Assert.Equal("level 2", Play.Text("LevelLabel"));
        Play.Run("wait 1.2");
        Assert.Equal("level 3", Play.Text("LevelLabel"));
        Assert.Equal(Pref("Score"), Number("ScoreLabel"));
        Assert.Contains("interstitial YOUR_GAMEOVER_INTERSTITIAL_AD_UNIT_ID shown", Play.Printed());
    }

    [Fact]
    public void Job08_Restart()
    {
        // Continues starts at 0, and Restart is expected to raise it to 1, hide the banner and
        // show the game-over interstitial.
        Play.Launch(("CurrentLevel", 3), ("Continues", 0));
        Play.Run("click GameManager StartLevel", "wait 0.5");
        Play.Printed();
        Play.Run("click GameManager Restart", "wait 0.5");
        string printed = Play.Printed();
        Assert.Equal(1, Pref("Continues"));
        Assert.Contains("banner YOUR_BANNER_AD_UNIT_ID hidden", printed);
        Assert.Contains("interstitial YOUR_GAMEOVER_INTERSTITIAL_AD_UNIT_ID shown", printed);
        Assert.True(Play.Shown("Menu3ButtonsStart"));
    }

    [Fact]
    public void Job09_ResetAll()
    {
        Play.Launch(("CurrentLevel", 5), ("Coins", 100));
        Play.Run("click GameManager ResetAll", "wait 0.5");
        // ResetAll is expected to bring back level 1 with no coins, both saved and shown.
        Assert.Equal((1, 0), (Pref("CurrentLevel"), Pref("Coins")));
        Assert.Equal(("level 1", "0"), (Play.Text("LevelLabel"), Play.Text("CoinsLabel")));
    }

    [Fact]
    public void Job10_Skins()
    {
        Play.Launch(("Coins", 300));
        // Opening the list while the tutorial is not closed shows the arrow and hides the back
        // button.
        Play.Run("click SkinsMenu MySetActive", "click SkinsList ShowListAndResetSelected", "wait 0.1");
        Assert.True(Play.Shown("TutorialArrow") && !Play.Shown("BackButton"));
        Assert.True(Play.Shown("Skin0") && Play.Shown("Cube0") && Play.Shown("Cube1") && !Play.Shown("Skin1"));
        Assert.Equal("1/4", Play.Text("SkinsCountLabel"));
        Assert.True(Play.Shown("SelectedButton"));

        // Two presses with no release between them, right then left, followed by a release, move
        // the list on by one skin, from 1/4 to 2/4.
        Play.Run("down 900 960", "wait 0.1", "down 100 960", "wait 0.1", "up", "wait 0.1");
        Assert.Equal("2/4", Play.Text("SkinsCountLabel"));
        Assert.True(Play.Shown("UnlockButton"));
        Assert.Equal("5", Play.Text("SkinPriceLabel"));

        Play.Run("click SkinsList UnlockBall", "wait 0.1");
        // The unlock costs 5 coins, so 300 becomes 295.
        Assert.Equal(295, Pref("Coins"));
        Assert.Contains("play Spin at volume 0.2", Play.Output);
        Play.Run("wait 2");
        Assert.Contains("play Gift", Play.Output);
        int skin = Pref("Skin");
        // The gift picks skin 1, 2 or 3 at random, so the test reads the chosen one from the Skin
        // pref.
        Assert.InRange(skin, 1, 3);
        Assert.Equal(1, Pref("SkinUnloked" + skin));
        Assert.True(Play.Shown("BackButton"));
        Assert.Equal(1, Pref("CLOSE_TUTORIAL"));

        // The reverse swipe goes back to skin 0, which SelectBall makes current again.
        Play.Run("down 100 960", "wait 0.1", "down 900 960", "wait 0.1", "up", "wait 0.1", "click SkinsList SelectBall");
        Assert.Equal(0, Pref("Skin"));
        Assert.True(Play.Shown("Skin0") && !Play.Shown("Skin" + skin));
    }

    [Fact]
    public void Job11_CoinsForARewardedVideo()
    {
        Play.Launch(("Coins", 10));
        Play.Run("click GetMoreCoins PlayTweenGroup0", "wait 0.1");
        Assert.Equal("=50", Play.Text("CoinsToEarnLabel"));
        Assert.True(Play.Shown("GetCoinsButton"));
        Play.Run("click GetMoreCoins PlayVideoGetMoreCoins", "wait 0.5");
        // 10 coins plus the 50 that Job01 reads from COINS_ON_REWARDED_VIDEO give 60.
        Assert.Equal(60, Pref("Coins"));
        Assert.Equal("60", Play.Text("CoinsLabel"));
    }

    [Fact]
    public void Job12_DailyReward()
    {
        Play.Launch(("CLOSE_TUTORIAL", 1), ("Coins", 5));
        Assert.True(Play.Shown("DailyRewardMenu"));
        Assert.False(Play.Shown("Menu3Buttons") || Play.Shown("TrapZones"));
        // The gift adds 10 coins, taking 5 to 15.
        Play.Run("click ScoreManager DailyGift", "click GameManager CloseDailyReward", "wait 0.1");
        Assert.Equal(15, Pref("Coins"));
        Assert.True(Play.Shown("Menu3Buttons"));

        // After a relaunch the claimed reward is expected to stay hidden.
        Play.Relaunch();
        Assert.Equal(0, Pref("DAILY_REWARD"));
        Assert.False(Play.Shown("DailyRewardMenu"));
    }

    [Fact]
    public void Job13_RateTheGame()
    {
        Play.Launch(("SHOULD_DISPLAY_RATE", 1), ("CLOSE_TUTORIAL", 1), ("DAY_LAST_PLAY", today));
        Assert.True(Play.Shown("RateWindow"));
        Play.Run("click GameManager RateLater");
        // RateLater is expected to set SHOW_RATE_AGAIN to 4 and show the four-button menu; RateApp
        // then opens the store page and goes back to three buttons.
        Assert.Equal(4, Pref("SHOW_RATE_AGAIN"));
        Assert.True(Play.Shown("Menu4Buttons"));
        Play.Run("click GameManager RateApp");
        Assert.Contains("[browser] open market://details?id=", Play.Output);
        Assert.Equal(1, Pref("RATE_FINISHED"));
        Assert.True(Play.Shown("Menu3Buttons") && !Play.Shown("Menu4Buttons"));
    }

    [Fact]
    public void Job14_OptionsAndPrivacy()
    {
        Play.Launch();
        Play.Run("click OptionsMenu Mute", "click GameManager StartLevel", "wait 0.1");
        // Mute is expected to set both saved volumes to 0.
        Assert.Equal((0f, 0f), (PlayerPrefs.GetFloat("FXvolume"), PlayerPrefs.GetFloat("musicVolume")));
        Assert.True(Play.Shown("SoundOffIcon") && !Play.Shown("SoundOnIcon"));
        // The newline makes sure the printed volume is exactly 0 and not the start of 0.12.
        Assert.Contains("play Musica at volume 0\n", Play.Output);
        Play.Run("click OptionsMenu MuteOff");
        // MuteOff brings the music back to 0.12, the level that Job18 finds printed by default.
        Assert.Equal(0.12f, Source("Musica").volume);
        Assert.True(Play.Shown("SoundOnIcon"));

        Play.Printed();
        // Toggling privacy and saving the change is expected to withdraw GDPR consent, disable
        // analytics collection and make the rewarded video non-personalised.
        Play.Run("toggle PrivacyToggle", "click OptionsMenu ChangePrivacy", "click GameManager StartLevel", "wait 0.1", "click GameManager ShowVideo");
        Assert.Equal(1, Pref("privacy"));
        string printed = Play.Printed();
        Assert.Contains("GDPR consent False", printed);
        Assert.Contains("collection disabled", printed);
        Assert.Contains("rewarded video YOUR_REWARDED_VIDEO_AD_UNIT_ID shown, non-personalised", printed);
        Play.Run("click OptionsMenu URLAdmob");
        Assert.Contains("[browser] open https://support.google.com/admob/answer/6128543", Play.Output);
        // The expected visibility of the privacy button is worked out from the whole-hour part of
        // the machine's UTC offset, 0 to 4, so the test holds in any time zone.
        int hours = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
        Assert.Equal(hours >= 0 && hours <= 4, Play.Shown("PrivacyButton"));
    }

    [Fact]
    public void Job15_LeaderboardAndShare()
    {
        Play.Launch(("Highscore", 120));
        Play.Run("click GameManager ShowScoreboard", "click PluginsManager AnalyticsEventShare");
        // The saved highscore of 120 is expected to be posted to the leaderboard.
        Assert.Contains("[play games] leaderboard YOUR_LEADERBOARD_ID: 120", Play.Output);
        Assert.Contains("[analytics] event SHARE", Play.Output);
    }

    [Fact]
    public void Job16_ObstaclesAtWork()
    {
        Play.Launch(("CurrentLevel", 8));
        // != between two bools is true only when exactly one of LeftRain and RightRain is shown.
        Assert.True(Play.Shown("RainFX") && Play.Shown("LeftRain") != Play.Shown("RightRain"));
        Assert.True(Source("Rain").isPlaying);
        // The sensor must sit at the small basket, within Vector3's 1e-5 tolerance.
        Assert.Equal(Play.Find("SmallBasket").transform.position, Play.Find("Sensor").transform.position);
        Play.Run("wait 0.5");
        // The ball is expected to be still before StartLevel and moving sideways half a second
        // after it.
        Assert.Equal(Vector3.zero, Play.Get<Rigidbody>("Ball1").velocity);
        Play.Run("click GameManager StartLevel", "wait 0.5");
        Assert.NotEqual(0f, Play.Get<Rigidbody>("Ball1").velocity.x);
        // 12 seconds are waited for at least one thunder sound to play.
        Play.Run("wait 12");
        Assert.Contains("play Thunder", Play.Output);
        // Deactivating the Rain object must stop its audio at once, with no frame run in between.
        Play.Find("Rain").SetActive(false);
        Assert.False(Source("Rain").isPlaying);

        Play.Launch(("CurrentLevel", 6));
        Quaternion swing = Play.Find("SkullBody").transform.localRotation;
        Play.Run("wait 1");
        // Quaternion has no approximate equality here, so any change in its fields counts as a
        // swing.
        Assert.NotEqual(swing, Play.Find("SkullBody").transform.localRotation);

        Play.Launch(("CurrentLevel", 10));
        Vector3 block = Play.Find("Block2").transform.position;
        Play.Run("wait 1");
        Assert.NotEqual(block, Play.Find("Block2").transform.position);
        // Block2 must move yet stay between x -3 and 3.
        Assert.InRange(Play.Find("Block2").transform.position.x, -3, 3);
    }

    [Fact]
    public void Job17_EffectsHelpers()
    {
        Play.Launch();
        // SkinsMenu is expected to appear after a delay between 0.05 and 0.15 seconds.
        Play.Run("click SkinsMenu ActivateWithDelay", "wait 0.05");
        Assert.False(Play.Shown("SkinsMenu"));
        Play.Run("wait 0.1");
        Assert.True(Play.Shown("SkinsMenu"));
        Play.Run("click SkinsMenu MySetDeactive");
        Assert.False(Play.Shown("SkinsMenu"));

        Play.Run("click ParticleActivator PlayParticles");
        // PlayParticles is expected to emit one particle; PlayTweenGroup1 on RateWindow plays its
        // alpha tween and not its scale tween.
        Assert.Equal(1, Play.Get<ParticleEmitter>("ActivatorParticles").particleCount);
        Play.Run("click RateWindow PlayTweenGroup1");
        Assert.True(Play.Shown("RateWindow"));
        Assert.Equal((0, 1), (Play.Get<TweenScale>("RateWindow").timesPlayed, Play.Get<TweenAlpha>("RateWindow").timesPlayed));

        Play.Run("click GameManager StartLevel");
        for (int i = 0; i < 4; i++) Play.Run("score 0", "wait 0.1");
        // Four scores followed by three hits on cube 0 are expected to show the gold particles,
        // which are gone a second later.
        Play.Run("cube 0", "cube 0", "cube 0", "wait 0.1");
        Assert.True(Play.Shown("GoldParticles0"));
        Play.Run("wait 1");
        Assert.False(Play.Shown("GoldParticles0"));
    }

    [Fact]
    public void Job18_Sound()
    {
        Play.Launch();
        // Set before the round so that the round's sound effects use it; Ponto is then expected to
        // print at volume 0.25.
        AudioManager.SET_FX_VOLUME(0.5f);
        Play.Run("click GameManager StartLevel", "score 0", "wait 0.1");
        Assert.Contains("play Musica at volume 0.12", Play.Output);
        Assert.Contains("play Ponto at volume 0.25", Play.Output);
        AudioSource ponto = Source("Ponto");
        Transform scorer = Play.Find("ScoreManager").transform;
        // The Ponto source must follow ScoreManager: it is at the same place now, and again after
        // one wait once ScoreManager has been moved.
        Assert.Equal(scorer.position, ponto.transform.position);
        scorer.position = new Vector3(5, 5, 5);
        Play.Run("wait 0.1");
        Assert.Equal(scorer.position, ponto.transform.position);
    }
}
