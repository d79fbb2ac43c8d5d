/*
 * Options screen: switches sound on or off, saves the privacy choice, and opens external privacy
 * policy pages.
 */
using UnityEngine;

public class OptionsMenu: MonoBehaviour
{
	public UIToggle privacyToggle;
	public GameObject[] audioOn;
	public GameObject[] audioOff;

	void Start ()
	{
		UpdateAudio ();
	}

	void UpdateAudio ()
	{
		// Sound counts as off whenever the saved effects volume is below 1, so only full volume
		// shows the sound-on icons.
		if (PlayerPrefs.GetFloat ("FXvolume", 1) < 1) {
			for (int i = 0; i < audioOn.Length; i++) {
				NGUITools.SetActive (audioOn [i], false);
			}

			for (int i = 0; i < audioOff.Length; i++) {
				NGUITools.SetActive (audioOff [i], true);
			}
		} else {
			for (int i = 0; i < audioOn.Length; i++) {
				NGUITools.SetActive (audioOn [i], true);
			}

			for (int i = 0; i < audioOff.Length; i++) {
				NGUITools.SetActive (audioOff [i], false);
			}
		}
	}

	public void Mute ()
	{
		// Both volumes are set before UpdateAudio reads FXvolume to switch the icons.
		AudioManager.SET_FX_VOLUME (0);
		AudioManager.SET_MUSIC_VOLUME (0);
		UpdateAudio ();
	}

	public void MuteOff ()
	{
		AudioManager.SET_FX_VOLUME (1);
		AudioManager.SET_MUSIC_VOLUME (1);
		UpdateAudio ();
	}

	/// <summary>
	/// Each of these URL methods opens an external privacy policy page in the browser.
	/// </summary>
	public void URLAdmob()
	{
		Application.OpenURL("https://support.google.com/admob/answer/6128543");
	}

	public void URLAdColony()
	{
		Application.OpenURL("https://www.adcolony.com/privacy-policy/");
	}

	public void URLUnityAds()
	{
		Application.OpenURL("https://unity3d.com/pt/legal/privacy-policy");

	}

	public void URLFacebook()
	{
		Application.OpenURL("https://www.facebook.com/about/privacy/update");

	}

	public void URLFirebase()
	{
		Application.OpenURL("https://firebase.google.com/support/privacy/");
	}

	/// <summary>
	/// Saves the toggle as 1 or 0 under "privacy" before telling PluginsManager, which can then
	/// read the new value.
	/// </summary>
	public void ChangePrivacy()
	{
		Debug.Log (privacyToggle.value);
		if(privacyToggle.value)
		{
			PlayerPrefs.SetInt("privacy",1);
		}
		else
		{
			PlayerPrefs.SetInt("privacy",0);
		}

		PluginsManager.instance.ChangePrivacy();
	}
}
