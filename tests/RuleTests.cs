/*
 * Checks the game's rules end to end. Each test launches afresh through Play with chosen
 * PlayerPrefs, drives the game with command lines (clicks, waits, scores, pointer presses), then
 * reads back which objects are shown, label text, components and saved prefs. Table-driven tests
 * relaunch for every row, so a row sees only the prefs it lists. All tests share Play's static
 * output and the global PlayerPrefs, which is why parallel test runs are disabled for the
 * assembly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, each group through the game as the host plays it.</summary>
public class RuleTests
{
    /// <summary>
    /// Read once when the class loads. Saving it as DAY_LAST_PLAY makes a launch a same-day one,
    /// and saving today - 1 makes it another day.
    /// </summary>
    static readonly int today = DateTime.Now.DayOfYear;

    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// The score label's text is parsed with int.Parse, so anything but digits in the label throws.
    /// </summary>
    static int Score => int.Parse(Play.Text("ScoreLabel"));

    /// <summary>
    /// Keeps the names whose objects are active, in the order asked rather than scene order. For
    /// example, with only SmallBasket and Skull up, asking BigBasket, SmallBasket, Skull gives
    /// "SmallBasket Skull". An empty string means none is shown.
    /// </summary>
    static string ShownOf(params string[] names) => string.Join(" ", names.Where(Play.Shown));

    [Fact]
    public void Obstacles_AreChosenByLevelTier()
    {
        // Each row is a level and the obstacles expected at it, listed in the order ShownOf is
        // asked. The basket has narrowed to SmallBasket by level 5, and from level 6 on Skull,
        // Rain and the blocks come and go by level.
        var tiers = new (int level, string shown)[]
        {
            (1, "BigBasket"), (3, "MidBasket"), (5, "SmallBasket"), (6, "SmallBasket Skull"), (8, "SmallBasket Rain"),
            (11, "SmallBasket Block2"), (12, "SmallBasket Block1"), (14, "SmallBasket Skull Rain"),
            (16, "SmallBasket Rain Block2"), (18, "SmallBasket Rain Block1"), (21, "SmallBasket Skull"),
            (22, "SmallBasket Block2"), (24, "SmallBasket Block1"), (27, "SmallBasket Rain"), (28, "SmallBasket")
        };
        foreach (var (level, shown) in tiers)
        {
            Play.Launch(("CurrentLevel", level), ("DAY_LAST_PLAY", today));
            // The level rides in both tuples, so a failing assertion names the row that broke.
            Assert.Equal((level, shown), (level, ShownOf("BigBasket", "MidBasket", "SmallBasket", "Skull", "Rain", "Block1", "Block2")));
        }
    }

    [Fact]
    public void Background_WrapsTheLevelOverEachArray()
    {
        Play.Launch(("CurrentLevel", 4));
        var bkg = Play.Get<BKGManager>("BKGManager");
        // At level 4 the expected indexes differ per array: colors[0], groundColors[3], Base1 and
        // index 0 for the background and tap icon. Each array wraps the level by its own length.
        Assert.Equal(bkg.colors[0], Play.Get<Camera>("Main Camera").backgroundColor);
        Assert.Equal(bkg.groundColors[3], bkg.groundMaterial.color);
        Assert.Equal(bkg.groundColors[3], bkg.groundMaterial2.color);
        Assert.Equal("Background0 Base1 TapIcon0", ShownOf("Background0", "Background1", "Base0", "Base1", "TapIcon0", "TapIcon1"));

        // Level 0 checks the low edge, where the camera color and every listed object use index 0.
        Play.Launch(("CurrentLevel", 0));
        Assert.Equal(bkg.colors[0], Play.Get<Camera>("Main Camera").backgroundColor);
        Assert.Equal("Background0 Base0 TapIcon0", ShownOf("Background0", "Background1", "Base0", "Base1", "TapIcon0", "TapIcon1"));
    }

    [Fact]
    public void Combo_StepsThroughMessagesWithinSixSecondsAndSticksAtTheLast()
    {
        // Level 11 has a curve of exactly 2, so a ball is worth 22 × (combo + 1).
        Play.Launch(("CurrentLevel", 11));
        Play.Run("click GameManager StartLevel");
        var gains = new int[5];
        var labels = new string[5];
        // Each pass scores one ball and waits 0.1 s, so all five land close together.
        for (int i = 0; i < 5; i++)
        {
            int before = Score;
            Play.Run("score 0", "wait 0.1");
            gains[i] = Score - before;
            labels[i] = Play.Text("MensagemLabel");
        }
        // Gains follow 22 × (combo + 1) with the combo going 0, 1, 2, 2, 2, which gives 22, 44,
        // 66, 66, 66. The message appears from the second ball on and stays at the last one.
        Assert.Equal(new[] { 22, 44, 66, 66, 66 }, gains);
        Assert.Equal(new[] { "", "Nice!", "Great!", "Amazing!", "Amazing!" }, labels);

        // After a four-second pause a ball is worth 22 again, so the combo has reset, yet the
        // message label still reads Amazing!.
        Play.Run("wait 4");
        int last = Score;
        Play.Run("score 0", "wait 0.1");
        Assert.Equal(22, Score - last);
        Assert.Equal("Amazing!", Play.Text("MensagemLabel"));
    }

    [Fact]
    public void Timer_DrainsFasterByLevelUpToTheCap()
    {
        // Each row is a level and the timer value expected two seconds after the start. At level
        // 10 that is 30 - 0.7 × 3.4 = 27.62, and at level 50 it is 30 - 1.2 × 3.4 = 25.92.
        foreach (var (level, after) in new[] { (1, 3f), (10, 30 - 0.7f * 3.4f), (50, 30 - 1.2f * 3.4f) })
        {
            Play.Launch(("CurrentLevel", level));
            Play.Run("click GameManager StartLevel", "wait 2");
            Assert.Equal(after, Play.Get<TimerManager>("TimerManager").CurrentTime, 0.01f);
        }
        // Checked only once, after the last row (level 50).
        Assert.False(Play.Get<TweenScale>("TimerLabel").enabled);
    }

    [Fact]
    public void Menu_IsChosenFromTheSavedState()
    {
        // Keys a row leaves out read as the GetInt default of 0. With the tutorial closed but no
        // same-day play, none of the listed objects show. RATE_FINISHED swaps Menu4Buttons for
        // Menu3Buttons.
        var cases = new (string shown, (string, int)[] saved)[]
        {
            ("", new[] { ("CLOSE_TUTORIAL", 1) }),
            ("Menu4Buttons TrapZones", new[] { ("CLOSE_TUTORIAL", 1), ("DAY_LAST_PLAY", today), ("SHOW_RATE_AGAIN", 2) }),
            ("Menu3Buttons TrapZones", new[] { ("CLOSE_TUTORIAL", 1), ("DAY_LAST_PLAY", today), ("SHOW_RATE_AGAIN", 2), ("RATE_FINISHED", 1) }),
            ("Menu3ButtonsFreeSkin", new[] { ("CurrentLevel", 2) }),
            ("Menu3ButtonsStart", new[] { ("CurrentLevel", 3) })
        };
        foreach (var (shown, saved) in cases)
        {
            Play.Launch(saved);
            Assert.Equal(shown, ShownOf("Menu4Buttons", "Menu3Buttons", "Menu3ButtonsFreeSkin", "Menu3ButtonsStart", "TrapZones"));
        }
    }

    [Fact]
    public void Restart_AsksForARatingFromTheMinimumLevelElseShowsAnAd()
    {
        // Level 7 asks for a rating and level 6 does not. A finished rating, or SHOW_RATE_AGAIN at
        // 2, also stops the ask. Every row without the window must print the interstitial instead.
        var cases = new (bool rate, (string, int)[] saved)[]
        {
            (true, new[] { ("CurrentLevel", 7) }),
            (false, new[] { ("CurrentLevel", 6) }),
            (false, new[] { ("CurrentLevel", 7), ("RATE_FINISHED", 1) }),
            (false, new[] { ("CurrentLevel", 7), ("SHOW_RATE_AGAIN", 2) })
        };
        foreach (var (rate, saved) in cases)
        {
            Play.Launch(saved);
            // Clears what the launch printed, so only the restart's output is searched.
            Play.Printed();
            Play.Run("click GameManager Restart", "wait 0.5");
            Assert.Equal(rate, Play.Shown("RateWindow"));
            Assert.Equal(!rate, Play.Printed().Contains("interstitial YOUR_GAMEOVER_INTERSTITIAL_AD_UNIT_ID shown"));
        }
    }

    [Fact]
    public void DailyReward_OnlyOnAnotherDayOnceTheTutorialIsClosed()
    {
        // Played yesterday with the tutorial closed, so the reward is granted and the saved day
        // moves to today.
        Play.Launch(("CLOSE_TUTORIAL", 1), ("DAY_LAST_PLAY", today - 1));
        Assert.Equal((1, today), (Pref("DAILY_REWARD"), Pref("DAY_LAST_PLAY")));

        // Played yesterday without the tutorial closed, so nothing is granted and the saved day
        // stays as it was.
        Play.Launch(("DAY_LAST_PLAY", today - 1));
        Assert.Equal((0, today - 1), (Pref("DAILY_REWARD"), Pref("DAY_LAST_PLAY")));
        Assert.False(Play.Shown("DailyRewardMenu"));
    }

    [Fact]
    public void Skins_ListUnlockedInSavedOrderThenCubesAndCostThePriceAfterTheTutorial()
    {
        // Skins 3 and 2 are unlocked with orders 1 and 2. The 150 coins fall short of the 200
        // price.
        Play.Launch(("CLOSE_TUTORIAL", 1), ("DAY_LAST_PLAY", today), ("Coins", 150),
            ("SkinUnloked3", 1), ("SkinOrder3", 1), ("SkinUnloked2", 1), ("SkinOrder2", 2));
        Play.Run("click SkinsMenu MySetActive", "click SkinsList ShowListAndResetSelected", "wait 0.1");
        // ShownOf returns names in the order asked, so this checks which entries are up, not where
        // they sit in the list.
        Assert.Equal("Skin0 Skin2 Skin3 Cube0", ShownOf("Skin0", "Skin1", "Skin2", "Skin3", "Cube0", "Cube1"));
        Assert.Equal("200", Play.Text("SkinPriceLabel"));
        // One leftward swipe of 160 pixels: press at x 500, move to x 340 on the same row, then
        // release.
        const string swipe = "down 500 960|wait 0.1|down 340 960|wait 0.1|up|wait 0.1";
        var picked = new int[2];
        for (int i = 0; i < 2; i++)
        {
            Play.Run((swipe + "|click SkinsList SelectBall").Split('|'));
            picked[i] = Pref("Skin");
        }
        // The first two swipes reach skin 3, then skin 2, which is their saved order 1 then 2. A
        // third swipe reaches a locked entry.
        Assert.Equal(new[] { 3, 2 }, picked);
        Play.Run(swipe.Split('|'));
        Assert.True(Play.Shown("UnlockButton"));

        // An unlock with 150 coins against a price of 200 leaves the coins as they were and opens
        // GetMoreCoins.
        Play.Run("click SkinsList UnlockBall", "wait 0.1");
        Assert.Equal(150, Pref("Coins"));
        Assert.True(Play.Shown("GetMoreCoins"));
        Assert.False(Play.Shown("Cube0"));

        // Writing the pref directly gives 250 coins without a relaunch, and relisting keeps the
        // current selection.
        PlayerPrefs.SetInt("Coins", 250);
        Play.Run("click SkinsList ShowListDontResetSelected", "click SkinsList UnlockBall", "wait 2");
        // 250 - 200 = 50. Skin 1 is bought, selected, and given order 3, after the two saved
        // skins.
        Assert.Equal(50, Pref("Coins"));
        Assert.Equal((1, 1, 3), (Pref("Skin"), Pref("SkinUnloked1"), Pref("SkinOrder1")));
    }

    [Fact]
    public void Sound_PoolTakesOverAPlayingEffectWhenAllAreBusyButNotALoop()
    {
        Play.Launch();
        AudioSource music = AudioManager.PLAY(null, "Musica", 1);
        music.loop = true;
        var effects = Enumerable.Range(0, 11).Select(_ => AudioManager.PLAY(null, "Bola", 1)).ToList();
        // The music plus eleven effects yield twelve distinct sources, all playing.
        Assert.Equal(12, effects.Append(music).Distinct().Count());

        // A thirteenth request takes over one of the effect sources, never the looping music, and
        // swaps its clip to Coin.
        AudioSource takenOver = AudioManager.PLAY(null, "Coin", 1);
        Assert.Contains(takenOver, effects);
        Assert.Equal("Coin", takenOver.clip.name);
        Assert.True(music.isPlaying && music.clip.name == "Musica");

        Play.Run("wait 1");
        // One second later the next request gets back the very source that Coin took.
        Assert.Same(takenOver, AudioManager.PLAY(null, "Ponto", 1));
    }
}
