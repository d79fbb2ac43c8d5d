/*
 * Counts down the time a level has left and mirrors it on a label and on the height of a water
 * plane: the more time remains, the lower the water. Initialize sets the starting time and water
 * height. UpdateInGame advances the countdown by Time.deltaTime, raises low-time alerts and fires
 * onTimeIsUp. ExtraTime adds time, and the two UpdateWater methods ease the water toward its end
 * heights. A separate continue-button countdown starts with ActivateContinueTimer and advances in
 * UpdateContinueButton.
 */
using UnityEngine;
using System;

public class TimerManager : MonoBehaviour
{
    public UILabel _timerLabel;

    public TweenScale _tempoTween;

    public TweenAlpha _tweenTimerFadeout;

    public UISprite _continueButtonProgress;
    public TweenAlpha _continueButton;
    public TweenPosition _timerTweenPosition;

    public Transform _water;

    public Transform _ball;

    public Animator _waterLightAnimation;

    private float _currentTime;

    private bool _continueButtonEnabled;

    public Action onTimeIsUp;

    public float CurrentTime
    {
        get
        {
            return _currentTime;
        }
    }
    /// <summary>
    /// Full-scale time. Water height follows currentTime / 35, and UpdateInGame caps the time at
    /// this value.
    /// </summary>
    private const float START_TIME = 35.0f;
    private const float TIME_TO_ALERT = 10.0f;

    private float _waterProgress = 0;

    public void HideTimer()
    {
        _tweenTimerFadeout.PlayForward();
    }

    public void ActivateContinueTimer()
    {
        _continueButtonEnabled = true;
    }

    public void UpdateContinueButton()
    {
        if (_continueButtonEnabled)
        {
            // The fill drops by 0.1 per second, so a full bar empties in ten seconds. The button's
            // alpha tween then plays and the countdown stops.
            _continueButtonProgress.fillAmount -= Time.deltaTime * 0.1f;
            
            if (_continueButtonProgress.fillAmount <= 0)
            {
                _continueButton.PlayForward();
                _continueButtonEnabled = false;
            }
        }
    }

    public void Initialize()
    {
        // Levels start at 30 seconds and level 1 at 3. For example, 30 gives progress 30/35 ≈
        // 0.857 and water y = 5 - 13 × 0.857 ≈ -6.14, while 3 gives y ≈ 3.89.
        _currentTime = 30;

        if (PlayerPrefs.GetInt("CurrentLevel", 1) == 1)
        {
            _currentTime = 3;
        }

        _waterProgress = _currentTime / START_TIME; 

        _water.position = new Vector3(9.5f, Mathf.Lerp(5, -8, _waterProgress), -8.5f);
        _timerLabel.text = "" + (int)_currentTime;
        // Refills the continue bar but leaves _continueButtonEnabled unchanged.
        _continueButtonProgress.fillAmount = 1;
    }

    public void UpdateWaterGameOver()
    {
        _water.position = new Vector3(9.5f, Mathf.Lerp(_water.position.y, 8, Time.deltaTime * 2), -8.5f);

        _waterLightAnimation.SetInteger("State", 0);
    }

    public void UpdateWaterLevelPassed()
    {
        _water.position = new Vector3(9.5f, Mathf.Lerp(_water.position.y, -8, Time.deltaTime * 2), -8.5f);

        _waterLightAnimation.SetInteger("State", 0);
    }

    public void ExtraTime(float p_time)
    {
        _waterLightAnimation.Play("Flash");
        // Adds three seconds on top of the requested amount. UpdateInGame then caps the total at
        // START_TIME.
        _currentTime += p_time + 3;
    }

    public void UpdateInGame()
    {
        float speed = PlayerPrefs.GetFloat("WATER_SPEED", 0.5f);

        // Time runs down only after level 1. The rate grows with the level up to a cap: level 10
        // gives 0.5 + 10 × 0.02 = 0.7 units per second, and the default cap of 1.2 is reached at
        // level 35.
        if (PlayerPrefs.GetInt("CurrentLevel", 1) > 1)
        {
            speed += (PlayerPrefs.GetInt("CurrentLevel", 1) * PlayerPrefs.GetFloat("WATER_SPEED_BY_LEVEL", 0.02f));
            speed = Mathf.Clamp(speed, 0, PlayerPrefs.GetFloat("MAX_WATER_SPEED", 1.2f));

            _currentTime -= Time.deltaTime * speed;
        }

        _currentTime = Mathf.Clamp(_currentTime, 0, START_TIME);

        _timerLabel.text = "" + (int)_currentTime;

        // The alert tweens are switched on here but not off again. Above the threshold only the
        // light animation state returns to 0.
        if (_currentTime < TIME_TO_ALERT && PlayerPrefs.GetInt("CurrentLevel", 1) > 1)
        {
            _tempoTween.enabled = true;
            _timerTweenPosition.enabled = true;

            _waterLightAnimation.SetInteger("State", 1);
        }
        else
        {
            _waterLightAnimation.SetInteger("State", 0);
        }

        // onTimeIsUp fires on every call while the time is zero, a listener is set and the ball is
        // below y 9.
        if (_currentTime <= 0)
        {
            if (onTimeIsUp != null)
            {
                if (_ball.position.y < 9)
                {
                    onTimeIsUp.Invoke();
                }
            }
        }

        // Water progress eases toward the real fraction, so jumps such as ExtraTime slide the
        // water smoothly.
        _waterProgress = Mathf.Lerp(_waterProgress, _currentTime / START_TIME, Time.deltaTime * 5);
        _water.position = new Vector3(9.5f, Mathf.Lerp(5, -8, _waterProgress), -8.5f);
    }
}
