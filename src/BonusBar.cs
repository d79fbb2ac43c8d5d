/*
 * Runs a timed bonus phase: progress goes from 0 to 1, then the bonus starts by showing a message,
 * playing a sound and turning on the bonus balls. GameManager must call Initialize first, then
 * UpdateInGame every frame while in game. The phase ends when every bonus ball is inactive or when
 * progress runs down to 0.
 */
using UnityEngine;

public class BonusBar : MonoBehaviour
{
    /// <summary>
    /// Kept in 0..1 by the clamp at the end of UpdateInGame.
    /// </summary>
    private float _progress;
    private bool _bonusActivated;
    public float _speed;
    public GameObject[] _bonusBalls;
    public Mensagens _mensagens;


    public void Initialize()
    {
        _progress = 0;
        _bonusActivated = false;

    }
    public void HideMensages()
    {
        _mensagens.Hide();
    }

    public int ShowScoreMensage()
    {
        return _mensagens.PlayMensagem(false);

    }

    public void ActivateBonus()
    {
        _progress = 1;
    }

    public void UpdateInGame()
    {
        // Progress only reaches 1 through ActivateBonus, so the bonus starts on the frame after
        // that call.
        if (!_bonusActivated && _progress >= 1)
        {
            _mensagens.PlayMensagem(true);
            AudioManager.PLAY(transform, "Especial", 0.4f);
            for (int i = 0; i < _bonusBalls.Length; i++)
                _bonusBalls[i].SetActive(true);

            _bonusActivated = true;
        }

        if (_bonusActivated)
        {
            bool activated = false;
            for (int i = 0; i < _bonusBalls.Length; i++)
                if (_bonusBalls[i].activeSelf) activated = true;

            // The end sound plays only when progress runs out, not when the balls are gone first.
            if (!activated || _progress <= 0)
            {
                if(_progress <= 0)
                {
                    AudioManager.PLAY(transform, "FimBonus", 0.4f);
                }
                    
                DisableBonus();
            }
        }

        // On level 1 progress never decays, so the bonus lasts until no ball is active. With
        // _speed 0.25 it drains in 4 scaled seconds.
        if (PlayerPrefs.GetInt("CurrentLevel", 1) > 1)
            _progress -= Time.deltaTime * _speed;
        _progress = Mathf.Clamp(_progress, 0, 1);
    }

    public void DisableBonus()
    {
        // This guard makes repeat calls do nothing, for example from both game over and the end of
        // the bonus.
        if (_bonusActivated)
        {
            for (int i = 0; i < _bonusBalls.Length; i++)
                _bonusBalls[i].GetComponent<BonusBall>().DisableBall();

            _progress = 0;
            _bonusActivated = false;
        }
    }
}
