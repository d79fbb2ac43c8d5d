/*
 * Shows scoring messages that step up through _mensagens when hits come close together, plus a
 * fixed bonus message. _timer counts down from at most 6 seconds; when it reaches 0, the chain
 * resets to the first message.
 */
using UnityEngine;

[System.Serializable]
public class Mensagem
{
	public string texto;
	public Color cor;
}

public class Mensagens : MonoBehaviour
{
	public TweenScale _mensagenTween;
	public TweenAlpha _alphaTween;
	public UILabel _mensagenLabel;
	public Mensagem [] _mensagens;

	public Color bonusColor;

	float _timer;
	/// <summary>
	/// Index of the next message to show, and the value PlayMensagem returns.
	/// </summary>
	int currentID;

	void Update ()
	{
		_timer -= Time.deltaTime;
		_timer = Mathf.Clamp(_timer,0,6);

		if (_timer == 0) {
			currentID = 0;
		}

	}

	public void Hide()
	{
		NGUITools.SetActive(_mensagenLabel.gameObject,false);
	}

	public int PlayMensagem(bool bonus)
	{
		if (bonus) {
			_mensagenTween.ResetToBeginning ();
			_mensagenTween.PlayForward ();
			_alphaTween.ResetToBeginning ();
			_alphaTween.delay = 0.9f;
			_alphaTween.PlayForward ();

			_mensagenTween.GetComponent<UILabel> ().gradientBottom = bonusColor;
			_mensagenTween.GetComponent<UILabel> ().gradientTop = Color.Lerp (bonusColor, Color.white, 0.7f);
			_mensagenTween.GetComponent<UILabel> ().text = "Gold Balls 10x PTs";

			// Adds a second to the chain window, so a bonus does not break a streak.
			_timer++;
		} else {


			// When the window is closed (_timer 0), no message shows and only the window opens.
			// The next hit within 6 seconds then shows message 0 and returns 1.
			if (_timer > 0) {
				_mensagenTween.GetComponent<UILabel> ().gradientBottom = _mensagens [currentID].cor;
				_mensagenTween.GetComponent<UILabel> ().gradientTop = Color.Lerp (_mensagens [currentID].cor, Color.white, 0.7f);
				_mensagenTween.GetComponent<UILabel> ().text = _mensagens [currentID].texto;


				_mensagenTween.ResetToBeginning ();
				_mensagenTween.PlayForward ();
				_alphaTween.ResetToBeginning ();
				_alphaTween.delay = 0.7f;
				_alphaTween.PlayForward ();
				currentID++;
				// The chain stops at the last message instead of wrapping around.
				if (currentID >= _mensagens.Length)
					currentID = _mensagens.Length - 1;
			}
			
			// This can raise _timer above 6 for one frame until Update clamps it.
			_timer += 6;
		}

		return currentID;
	}

}
