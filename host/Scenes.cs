/*
 * Builds the player's two scenes in code. Launch resets Engine, registers Boot as scene 0 and Game
 * as scene 1, loads scene 0 and steps frames until scene 1 is active. Boot places only
 * PluginsManager and a hidden Loading object. Game creates every named object the game's scripts
 * need and wires their fields to each other. Several objects end up shared: the three ball
 * rigidbodies feed both ReliefControl and Rain, the water object serves the balls and
 * TimerManager, and one coins label serves ScoreManager and SkinsList. Program looks objects up by
 * the names chosen here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The two scenes, built in code as their scene files would be read: the game's scripts on named
/// objects, every serialized field set with plain values, objects hidden where the scripts show them.
/// </summary>
public static class Scenes
{
    static readonly string[] clipIds = { "Bola", "Especial", "FimBonus", "Musica", "Quake", "Rain", "Thunder", "Gift", "Coin", "Vitoria", "GameOver", "BonusBall", "Ponto", "Combo", "Spin" };

    /// <summary>A fresh player: the engine forgets everything, both scenes are registered, scene 0 loads and frames run until scene 1 is up.</summary>
    public static void Launch()
    {
        Engine.Reset();
        Engine.RegisterScene(0, Boot);
        Engine.RegisterScene(1, Game);
        // LoadScene(0) only starts the boot scene. The loop after it runs frames until the active
        // build index is 1, so Launch returns only once something run in those frames has loaded
        // scene 1.
        Engine.LoadScene(0);
        while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 1) Engine.Frame();
    }

    /// <summary>
    /// Sets the tag, then the parent, then the active flag. A child created active under a hidden
    /// parent still has activeInHierarchy false, which is what Program's show and cube commands
    /// test. The parent may be any component, a script or a transform, and attaches to that
    /// component's object.
    /// </summary>
    static GameObject Obj(string name, Component parent = null, bool active = true, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The object is shown or hidden before the component is added to it.
    /// </summary>
    static T Make<T>(string name, Component parent = null, bool active = true) where T : Component, new() =>
        Obj(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Text defaults to an empty string, not null, so show prints such a label as "ScoreLabel: "
    /// rather than as its bare name.
    /// </summary>
    static UILabel Label(string name, Component parent = null, string text = "")
    {
        var label = Make<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Tweens start disabled. The group number lets one object carry tweens in separate groups, as
    /// RateWindow does with scale in group 0 and alpha in group 1.
    /// </summary>
    static T Tween<T>(Component on, int group = 0) where T : UITweener, new()
    {
        var tween = on.gameObject.AddComponent<T>();
        tween.tweenGroup = group;
        tween.enabled = false;
        return tween;
    }

    /// <summary>
    /// ScoreManager gets three of these hidden label objects for points and three for coins.
    /// </summary>
    static GameObject Message(string name)
    {
        var go = Obj(name, null, false);
        go.AddComponent<UILabel>();
        go.AddComponent<UIPlayTween>();
        return go;
    }

    /// <summary>
    /// Rises from 0 at time 0 to 1 at time 0.5 and falls back to 0 at time 1; Rain's thunder and
    /// the Skull each get their own copy.
    /// </summary>
    static AnimationCurve Bump() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

    public static void Boot()
    {
        var plugins = Make<PluginsManager>("PluginsManager");
        plugins.loading = Obj("Loading", null, false);
    }

    public static void Game()
    {
        var audio = Make<AudioManager>("AudioManager");
        // Clip length is samples over frequency. Musica gets 44100 × 60 samples, so 60 seconds,
        // and is the only Music entry; every other id gets 44100 samples, one second, as FX.
        audio.audioClips = clipIds.Select(id => new AudioManagerClip
        {
            id = id,
            clip = AudioClip.Create(id, id == "Musica" ? 44100 * 60 : 44100, 1, 44100, false),
            audioType = id == "Musica" ? AudioType.Music : AudioType.FX
        }).ToArray();

        var cam = Make<Camera>("Main Camera");
        cam.gameObject.AddComponent<Animator>();
        // The camera stands 15 up and 20 back from the origin, pitched 35 degrees about x.
        cam.transform.position = new Vector3(0, 15, -20);
        cam.transform.rotation = Quaternion.Euler(35, 0, 0);

        var water = Make<Animator>("Water");
        var balls = new Ball[3];
        for (int i = 0; i < balls.Length; i++)
        {
            balls[i] = Make<Ball>("Ball" + i);
            balls[i]._rigidBody = balls[i].gameObject.AddComponent<Rigidbody>();
            balls[i]._particles = balls[i].gameObject.AddComponent<ParticleSystem>();
            balls[i].gameObject.AddComponent<Collider>();
            balls[i]._ajuda = 0.3f;
            balls[i]._water = water.transform;
            // Ball i sits at x = 2i − 2, so Ball0, Ball1 and Ball2 are at x −2, 0 and 2, all at
            // height 3.
            balls[i].transform.position = new Vector3(2 * i - 2, 3, 0);
        }
        // The bounce command takes this object and its transform for the contacts it reports.
        Obj("Jumper", null, true, "jumper");

        var cestas = new Cesta[3];
        for (int i = 0; i < cestas.Length; i++)
        {
            var post = Obj("Poste" + i);
            // Posts stand at x −6, 0 and 6 on z 8. Each basket is a child of its post at local (0,
            // 6, 0), six above it.
            post.transform.position = new Vector3(6 * i - 6, 0, 8);
            cestas[i] = Make<Cesta>("Cesta" + i, post.transform);
            cestas[i].transform.localPosition = new Vector3(0, 6, 0);
            cestas[i]._tampa = Make<Collider>("Tampa" + i, cestas[i]);
            cestas[i]._poste = post.transform;
            cestas[i]._positions = new Transform[3];
            for (int k = 0; k < 3; k++)
            {
                // "Posicao" + i + k concatenates, so i 1 and k 2 give Posicao12, not Posicao3.
                // Each spot lies on the ground at the post's x plus 2k − 2; for example, i 2 and k
                // 0 give 12 − 6 − 2 = x 4.
                cestas[i]._positions[k] = Obj("Posicao" + i + k).transform;
                cestas[i]._positions[k].position = new Vector3(6 * i - 6 + 2 * k - 2, 0, 8);
            }
        }

        var bonus = Make<BonusBar>("BonusBar");
        bonus._speed = 0.1f;
        bonus._bonusBalls = new GameObject[3];
        for (int k = 0; k < bonus._bonusBalls.Length; k++)
        {
            // Gold balls are created hidden, tagged cubo and parented to BonusBar; Program's cube
            // command can act only once one of them is shown.
            var gold = bonus._bonusBalls[k] = Obj("GoldBall" + k, bonus, false, "cubo");
            gold.AddComponent<Collider>();
            gold.transform.position = new Vector3(2 * k - 2, 8, 0);
            var particles = Obj("GoldParticles" + k, gold.transform, false);
            particles.AddComponent<ParticleSystem>();
            // Each gold ball's particle child is hidden as well and carries an auto-destruct delay
            // of 1.
            particles.AddComponent<CFX_AutoDestructShuriken>()._delay = 1;
            gold.AddComponent<BonusBall>()._particles = particles;
        }
        var mensagens = bonus._mensagens = Make<Mensagens>("Mensagens");
        var messageLabel = mensagens._mensagenLabel = Label("MensagemLabel", mensagens);
        mensagens._mensagenTween = Tween<TweenScale>(messageLabel);
        mensagens._alphaTween = Tween<TweenAlpha>(messageLabel);
        mensagens._mensagens = new[]
        {
            new Mensagem { texto = "Nice!", cor = new Color(0, 1, 0) },
            new Mensagem { texto = "Great!", cor = new Color(0, 0, 1) },
            new Mensagem { texto = "Amazing!", cor = new Color(1, 0, 1) }
        };
        mensagens.bonusColor = new Color(1, 0.8f, 0);

        var gameOverWindow = Obj("GameOverWindow", null, false);
        var levelPassedWindow = Obj("LevelPassedWindow", null, false);
        var skinsMenu = Obj("SkinsMenu", null, false);

        var score = Make<ScoreManager>("ScoreManager");
        score._scoreLabel = Label("ScoreLabel");
        // Two best-score labels: one inside the hidden game over window, one on the menu.
        score._bestScore = new[] { Label("BestScoreLabel", gameOverWindow.transform), Label("MenuBestScoreLabel") };
        score._currentLevelLabel = Label("LevelLabel");
        score._progressLabel = Make<TextMesh>("ProgressLabel");
        score._levelPassedLabel = Label("LevelPassedLabel", levelPassedWindow.transform);
        score._progressBar = Make<UISlider>("ProgressBar");
        score._tweenNumbers = Tween<TweenScale>(score._scoreLabel);
        score._tweenBarScale = Tween<TweenScale>(score._progressBar);
        score._tweenBarColor = Tween<TweenColor>(score._progressBar);
        score._tweenBarGlow = Tween<TweenAlpha>(score._progressBar);
        // The second coins label is also handed to SkinsList below, so both scripts hold the same
        // label.
        score._coinsLabel = new[] { Label("CoinsLabel"), Label("SkinsCoinsLabel", skinsMenu.transform) };
        score.showBest = Obj("ShowBest", gameOverWindow.transform, false);
        score.showNewBest = Obj("ShowNewBest", gameOverWindow.transform, false);
        score._pointsMessage = Enumerable.Range(0, 3).Select(k => Message("PointsMessage" + k)).ToArray();
        score._coinsMessage = Enumerable.Range(0, 3).Select(k => Message("CoinsMessage" + k)).ToArray();
        score._particlePoint = Make<ParticleEmitter>("PointParticles");
        score._particleCombo = Make<ParticleEmitter>("ComboParticles");
        score._particleGold = Make<ParticleEmitter>("GoldScoreParticles");
        // Keys at 1, 11 and 51 give multipliers 1, 2 and 4 at those points.
        score._scoreMultiplierCurve = new AnimationCurve(new Keyframe(1, 1), new Keyframe(11, 2), new Keyframe(51, 4));

        var timer = Make<TimerManager>("TimerManager");
        timer._timerLabel = Label("TimerLabel");
        timer._tempoTween = Tween<TweenScale>(timer._timerLabel);
        timer._tweenTimerFadeout = Tween<TweenAlpha>(timer._timerLabel);
        timer._timerTweenPosition = Tween<TweenPosition>(timer._timerLabel);
        var continueButton = Obj("ContinueButton", gameOverWindow.transform, false);
        // ContinueButton is hidden inside the game over window. TimerManager holds the alpha tween
        // on it, while GameManager holds the object itself as contineButton.
        timer._continueButton = Tween<TweenAlpha>(continueButton.transform);
        timer._continueButtonProgress = Make<UISprite>("ContinueBar", continueButton.transform);
        // The water object is shared: each ball's _water, TimerManager's _water and its
        // _waterLightAnimation all refer to it, and _ball is Ball0.
        timer._water = water.transform;
        timer._ball = balls[0].transform;
        timer._waterLightAnimation = water;

        var relief = Make<ReliefControl>("ReliefControl");
        relief._cam = cam;
        relief._relevo = Make<Rigidbody>("Ground");
        relief._groundShader = relief._relevo.gameObject.AddComponent<Renderer>();
        relief._planeMask = 1;
        relief._helperToRotate = Obj("GroundHelper").transform;
        // The rigidbodies in ball order, Ball0 first; Rain later receives this same array.
        relief._bola = balls.Select(b => b._rigidBody).ToArray();
        relief._power = 10;
        relief._alturaMinima = 0;
        relief._alturaMaxima = 3;

        var game = Make<GameManager>("GameManager");
        game.reliefControl = relief;
        game.timerManager = timer;
        game.scoreManager = score;
        game.bonus = bonus;
        game.cesta = cestas;
        game.gameOverWindow = gameOverWindow;
        game.levelPassedWindow = levelPassedWindow;
        game.contineButton = continueButton;
        game.GameOverLabel = Label("GameOverLabel", gameOverWindow.transform, "Game Over").transform;
        game.menu4Buttons = Obj("Menu4Buttons", null, false);
        game.menu3Buttons = Obj("Menu3Buttons", null, false);
        game.menu3ButtonsFreeSkin = Obj("Menu3ButtonsFreeSkin", null, false);
        game.menu3ButtonsStart = Obj("Menu3ButtonsStart", null, false);
        game.trapZones = Obj("TrapZones", null, false);
        game.dailyRewardMenu = Obj("DailyRewardMenu", null, false);
        game.skinsAlert = new[] { Obj("SkinsAlert", null, false) };
        game.fadeScreen = Tween<TweenAlpha>(Obj("FadeScreen").transform);
        // RateWindow is hidden and carries a scale tween in group 0 and an alpha tween in group 1.
        game.rateWindow = Make<PlayTweenGroup>("RateWindow", null, false);
        Tween<TweenScale>(game.rateWindow);
        Tween<TweenAlpha>(game.rateWindow, 1);

        // The tutorial and Activator sit on the hidden skins menu, so they start inactive with it.
        var tutorial = skinsMenu.AddComponent<SkinsMenuTutorial>();
        skinsMenu.AddComponent<Activator>();
        tutorial.arrow = Obj("TutorialArrow", skinsMenu.transform);
        tutorial.backButton = Obj("BackButton", skinsMenu.transform);
        Tween<TweenScale>(tutorial.backButton.transform);

        var skins = game.skinsList = Make<SkinsList>("SkinsList");
        // Four skin slots are shown and two cube objects are hidden, all children of SkinsList.
        skins.skins = Enumerable.Range(0, 4).Select(k => Obj("Skin" + k, skins).transform).ToArray();
        skins.cubes = Enumerable.Range(0, 2).Select(k => Obj("Cube" + k, skins, false).transform).ToArray();
        skins.startChangeBall = true;
        skins.selectButton = Obj("SelectButton", skinsMenu.transform, false);
        skins.selectedButton = Obj("SelectedButton", skinsMenu.transform, false);
        skins.unlockButton = Obj("UnlockButton", skinsMenu.transform, false);
        // The carousel hides its back button while a gift opens; the tutorial hides the whole of it.
        skins.backButton = Obj("BackButtonIcon", tutorial.backButton.transform);
        skins.particles = Make<ParticleEmitter>("GiftParticles", skins);
        skins.skinPriceLabel = Label("SkinPriceLabel", skinsMenu.transform);
        skins.coinsLabel = score._coinsLabel[1];
        skins.numberOfSkinsLabel = Label("SkinsCountLabel", skinsMenu.transform);
        skins.tutorial = tutorial;
        skins.OnChangeBall = new UnityEvent();
        skins.OnChangeBall.AddListener(skins.ChangeBall);

        var getMoreCoins = game.getMoreCoins = Make<GetMoreCoins>("GetMoreCoins", null, false);
        // The coins window SkinsList opens is the PlayTweenGroup on the hidden GetMoreCoins
        // object; that object's event list calls ScoreManager.GetCoinsReward.
        skins.getCoinsWindow = getMoreCoins.gameObject.AddComponent<PlayTweenGroup>();
        Tween<TweenScale>(getMoreCoins);
        getMoreCoins.eventsToCall = new UnityEvent();
        getMoreCoins.eventsToCall.AddListener(score.GetCoinsReward);
        getMoreCoins.getCoinsButton = Make<PlayTweenGroup>("GetCoinsButton", getMoreCoins, false);
        Tween<TweenScale>(getMoreCoins.getCoinsButton);
        getMoreCoins.coinsToEarn = Label("CoinsToEarnLabel", getMoreCoins);

        var options = Make<OptionsMenu>("OptionsMenu");
        // Program's toggle command flips this toggle's value, looked up by the name PrivacyToggle.
        options.privacyToggle = Make<UIToggle>("PrivacyToggle", options);
        options.audioOn = new[] { Obj("SoundOnIcon", options) };
        options.audioOff = new[] { Obj("SoundOffIcon", options, false) };
        var privacy = Make<PrivacyButtonManager>("PrivacyButtonManager");
        privacy.privacyButtonMenu = Obj("PrivacyButton", null, false);
        privacy.privacyButtonMenuOff = Obj("PrivacyButtonOff", null, false);

        var background = Make<BKGManager>("BKGManager");
        background.cam = cam;
        background.towerMaterial = new Material();
        background.waterMaterial = new Material();
        background.groundMaterial = new Material();
        background.groundMaterial2 = new Material();
        background.colors = new[] { new Color(0.2f, 0.4f, 0.8f), new Color(0.8f, 0.3f, 0.2f), new Color(0.3f, 0.7f, 0.3f) };
        background.groundColors = new[] { new Color(0.1f, 0.1f, 0.1f), new Color(0.3f, 0.2f, 0.1f), new Color(0.5f, 0.5f, 0.5f), new Color(0.9f, 0.9f, 0.8f) };
        // Three backgrounds, two bases and three tap icons, all hidden. The angle and colors
        // arrays have three entries each, while groundColors has four.
        background.bkg = Enumerable.Range(0, 3).Select(k => Obj("Background" + k, null, false)).ToArray();
        background.bases = Enumerable.Range(0, 2).Select(k => Obj("Base" + k, null, false)).ToArray();
        background.tapIcon = Enumerable.Range(0, 3).Select(k => Obj("TapIcon" + k, null, false)).ToArray();
        background.angle = new[] { 0f, 90f, 180f };
        background.cenario = Obj("Scenery").transform;

        var obstacles = Make<ObstacleManager>("ObstacleManager");
        // The sensor and all three basket variants hang under Cesta0. Each variant's SetSensor
        // points at this one sensor, and the variants differ only in local height: 0.5, 0.25 and
        // 0.
        var sensor = Obj("Sensor", cestas[0]).transform;
        GameObject Basket(string name, float height)
        {
            var basket = Obj(name, cestas[0], false);
            basket.transform.localPosition = new Vector3(0, height, 0);
            basket.AddComponent<SetSensor>()._sensorTransform = sensor;
            return basket;
        }
        obstacles.smalBasket = Basket("SmallBasket", 0.5f);
        obstacles.midBasket = Basket("MidBasket", 0.25f);
        obstacles.bigBasket = Basket("BigBasket", 0);
        // A hidden SinMovement with end points at x −3 and 3, on z 6 and at the given height; the
        // points themselves are shown and have no parent.
        GameObject Block(string name, float height)
        {
            var block = Make<SinMovement>(name, null, false);
            block.pointA = Obj(name + "A").transform;
            block.pointA.position = new Vector3(-3, height, 6);
            block.pointB = Obj(name + "B").transform;
            block.pointB.position = new Vector3(3, height, 6);
            return block.gameObject;
        }
        obstacles.block1 = Block("Block1", 4);
        obstacles.block2 = Block("Block2", 6);

        var rain = Make<Rain>("Rain", null, false);
        // Rain and Skull are hidden objects handed to ObstacleManager. Rain's ball array is the
        // one ReliefControl holds, and its thunder renderer starts disabled.
        obstacles.rain = rain.gameObject;
        rain.rainFX = Obj("RainFX", rain, false);
        rain.balls = relief._bola;
        rain.gameManager = game;
        rain.thunder = Make<Renderer>("Thunder", rain);
        rain.thunder.enabled = false;
        rain.thunderCurve = Bump();
        rain.leftRain = Obj("LeftRain", rain, false);
        rain.rightRain = Obj("RightRain", rain, false);
        rain.leftWind = Obj("LeftWind", rain, false);
        rain.rightWind = Obj("RightWind", rain, false);

        var skull = Make<Skull>("Skull", null, false);
        obstacles.skull = skull.gameObject;
        skull.skullRoot = Obj("SkullRoot", skull, false);
        skull.skull = Obj("SkullBody", skull.skullRoot.transform).transform;
        skull.skullCurve = Bump();
        skull.rotationA = new Vector3(0, 0, -45);
        skull.rotationB = new Vector3(0, 0, 45);

        Make<ParticleActivator>("ParticleActivator").particles = Make<ParticleEmitter>("ActivatorParticles");
    }
}
