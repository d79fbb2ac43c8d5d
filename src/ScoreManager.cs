/*
 * Keeps score, level progress and coins in PlayerPrefs and mirrors them into NGUI labels, bars and
 * pooled popup messages. Initialize restores the saved state, and UpdateScoreInGame handles each
 * point. It raises onBonusProgressReached once per level and onLevelPassed when progress reaches
 * the target. LevelPassed, Continue and GameOverScore then save or reset the stored values.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
	public UILabel _scoreLabel;
	public UILabel[] _bestScore;
	public UILabel _currentLevelLabel;
	public TextMesh _progressLabel;
	public UILabel _levelPassedLabel;
	public UISlider _progressBar;
	public TweenScale _tweenNumbers;
	public TweenScale _tweenBarScale;
	public TweenColor _tweenBarColor;
	public TweenAlpha _tweenBarGlow;
	public UILabel[] _coinsLabel;
	public GameObject showBest;
	public GameObject showNewBest;
    public GameObject[] _pointsMessage;
    public GameObject[] _coinsMessage;

    private int _currentScore;
	private int _currentLevel;
	private int _currentProgress;
    private bool _bonusProgressReached;
    private int _currentScoreMessageID;
    private int _currentCoinsMessageID;


    private int _pointsToPass;
    public ParticleEmitter _particlePoint;
    public ParticleEmitter _particleCombo;
    public ParticleEmitter _particleGold;
	public AnimationCurve _scoreMultiplierCurve;

    public System.Action onLevelPassed;
    public System.Action onBonusProgressReached;

	public void Initialize ()
	{
		_currentScore = PlayerPrefs.GetInt ("Score", 0);
		_scoreLabel.text = string.Empty + _currentScore;
		for(int i = 0; i < _bestScore.Length; i++)
			_bestScore[i].text = string.Empty + PlayerPrefs.GetInt ("Highscore", 0);
		_currentLevel = PlayerPrefs.GetInt ("CurrentLevel", 1);
		_currentLevelLabel.text = "level " + _currentLevel;
		_currentProgress = PlayerPrefs.GetInt ("Progress", 0);
		// The target grows with the level; level 3 needs 8 points, and the label counts down what
		// remains.
		_pointsToPass = _currentLevel + 5;
		_progressLabel.text = string.Empty + (_pointsToPass - _currentProgress);
		_progressBar.value = (float)_currentProgress / (float)_pointsToPass;

        // Progress is a whole count, so any saved progress of 1 or more marks the bonus as already
        // given for this level.
        if (_currentProgress > 0.5f)
        {
            _bonusProgressReached = true;
        }

        ReloadCoinsLabel();
	}
	
    /// <summary>
    /// Popups reuse a fixed pool in turn, wrapping to the first after the last; each score popup
    /// also awards one coin.
    /// </summary>
    private void ShowScoreMessage(int p_score)
    {
        if (_currentScoreMessageID >= _pointsMessage.Length)
        {
            _currentScoreMessageID = 0;
        }

        GameObject scoreMessage = _pointsMessage[_currentScoreMessageID];
        scoreMessage.GetComponent<UILabel>().text = "+" + p_score;
        NGUITools.SetActive(scoreMessage, true);
        scoreMessage.GetComponent<UIPlayTween>().Play(true);
        _currentScoreMessageID++;
        ShowCoinsMessage(1);
    }

    private void ShowCoinsMessage(int p_coins)
    {
        if (_currentCoinsMessageID >= _coinsMessage.Length)
        {
            _currentCoinsMessageID = 0;
        }

        GameObject coinsMessage = _coinsMessage[_currentCoinsMessageID];
        coinsMessage.GetComponent<UILabel>().text = "+" + p_coins;
        NGUITools.SetActive(coinsMessage, true);
        coinsMessage.GetComponent<UIPlayTween>().Play(true);
        _currentCoinsMessageID++;

        GetCoins(p_coins, 0.2f);
    }

    /// <summary>
    /// Coins are saved at once, but the labels refresh after p_delay through Invoke by method name,
    /// so a rename of ReloadCoinsLabel must also change this string.
    /// </summary>
    private void GetCoins(int p_coins, float p_delay)
    {
        int currentCoins = PlayerPrefs.GetInt("Coins", 0);
        currentCoins += p_coins;
        PlayerPrefs.SetInt("Coins", currentCoins);

        Invoke("ReloadCoinsLabel", p_delay);
    }

    private void ReloadCoinsLabel()
    {
        for(int i = 0; i < _coinsLabel.Length; i++)
        {
            _coinsLabel[i].text = string.Empty + PlayerPrefs.GetInt("Coins", 0);
        }
    }

    public void PlayGifSound()
    {
        AudioManager.PLAY(null, "Gift", 0.2f);
    }

    public void DailyGift()
    {
        GetCoins(PlayerPrefs.GetInt("DAILY_REWARD_COINS", 10), 0);
    }

    public void PlayCoinSound()
    {
        AudioManager.PLAY(null, "Coin", 0.2f);
    }

    public void GetCoinsEndLevel()
    {
        PluginsManager.instance.HideBanner();

        GetCoins(PlayerPrefs.GetInt("COINS_ON_LEVEL_FINISHED", 20), 0);
    }

    public void GetCoinsReward()
    {
        GetCoins(PlayerPrefs.GetInt("COINS_ON_REWARDED_VIDEO", 50), 0);
    }

    /// <summary>
    /// UpdateScoreInGame has already saved the next level, while _currentLevel still holds the
    /// level just passed, which the label shows.
    /// </summary>
    public void LevelPassed()
    {
        UpdateHighscore();

        PlayerPrefs.SetInt("Score", _currentScore);
        PlayerPrefs.SetInt("Progress", 0);
        _levelPassedLabel.text = "Level " + _currentLevel;

        AudioManager.PLAY(this.transform, "Vitoria", 0.2f);
    }

    /// <summary>
    /// Saves the running score and progress so the next Initialize resumes from them.
    /// </summary>
    public void Continue()
    {
        PlayerPrefs.SetInt("Score", _currentScore);
        PlayerPrefs.SetInt("Progress", _currentProgress);
    }

    private void UpdateHighscore()
    {
        if (_currentScore > PlayerPrefs.GetInt("Highscore", 0))
        {
            PlayerPrefs.SetInt("Highscore", _currentScore);
        }
    }

	/// <summary>
	/// A new best hides the score label, shows the new-best object and reports the score. Score and
	/// progress then reset to 0, but CurrentLevel is kept.
	/// </summary>
	public void GameOverScore ()
	{
        PluginsManager.instance.AnalyticsEventLossLevel(PlayerPrefs.GetInt("CurrentLevel", 1));

        _scoreLabel.text = string.Empty + _currentScore;
		if (_currentScore > PlayerPrefs.GetInt ("Highscore", 0))
		{
            PlayerPrefs.SetInt ("Highscore", _currentScore);
            PluginsManager.instance.AnalyticsScore(_currentScore);
            PluginsManager.instance.ReportScore();
            NGUITools.SetActive (_scoreLabel.gameObject, false);
			NGUITools.SetActive (showNewBest, true);
		}
		else
		{
			NGUITools.SetActive (showBest, true);
		}
		for(int i = 0; i < _bestScore.Length; i++)
			_bestScore[i].text = string.Empty + PlayerPrefs.GetInt ("Highscore", 0);
		PlayerPrefs.SetInt ("Score", 0);
		PlayerPrefs.SetInt ("Progress", 0);
        AudioManager.PLAY(this.transform, "GameOver", 0.5f);
	}

	private void PlayTweens ()
	{
		_tweenNumbers.ResetToBeginning ();
		_tweenNumbers.PlayForward ();
		_tweenBarScale.ResetToBeginning ();
		_tweenBarScale.PlayForward ();
		_tweenBarColor.ResetToBeginning ();
		_tweenBarColor.PlayForward ();
		_tweenBarGlow.ResetToBeginning ();
		_tweenBarGlow.PlayForward ();
	}

	public void UpdateScoreInGame (bool p_bonus, int comboLevel)
	{
		// Points are level times curve value times combo plus one, truncated. Level 4 with a
		// multiplier of 1.5 and combo 2 gives 18; a bonus ball ignores the combo and gives 4 × 1.5
		// × 10 = 60.
		float scoreMultiplier = _scoreMultiplierCurve.Evaluate(_currentLevel);
		int pointsToAdd = (int)(_currentLevel * scoreMultiplier * (comboLevel + 1));
		if (p_bonus)
		{
			//Sound BonusBall
			pointsToAdd = (int)(_currentLevel * scoreMultiplier * 10);
			AudioManager.PLAY(this.transform, "BonusBall", 0.3f);
			_particleCombo.Emit ();
			_particleGold.Emit ();
		}
		else if(comboLevel > 0)
		{
			//Sound Combo
			AudioManager.PLAY (this.transform, "Ponto", 0.4f);
			AudioManager.PLAY (this.transform, "Combo", 0.4f);
			_particleCombo.Emit ();
		}
		else
		{
			//Sound Ponto
			AudioManager.PLAY (this.transform, "Ponto", 0.5f);
			_particlePoint.Emit ();
        }
		_currentScore += pointsToAdd;
        ShowScoreMessage(pointsToAdd);
        _scoreLabel.text = string.Empty + _currentScore;
		PlayTweens ();


		_currentProgress++;
		_progressLabel.text = string.Empty + (_pointsToPass - _currentProgress);
		_progressBar.value = (float)_currentProgress / (float)_pointsToPass;

        // At level 1 the target is 6, so the fourth point gives 0.667, which passes the default of
        // 0.5. Without a subscriber the flag stays unset, and the check repeats on later points.
        if(_progressBar.value > PlayerPrefs.GetFloat("LEVEL_BONUS_PERCENT", 0.5f) && onBonusProgressReached != null && !_bonusProgressReached)
        {
            onBonusProgressReached();
            _bonusProgressReached = true;
        }

		// The level only advances when onLevelPassed has a subscriber; without one, progress keeps
		// climbing past the target.
		if (_currentProgress >= _pointsToPass && onLevelPassed != null)
		{
			PlayerPrefs.SetInt ("CurrentLevel", _currentLevel + 1);
			onLevelPassed ();
		}
	}
}
