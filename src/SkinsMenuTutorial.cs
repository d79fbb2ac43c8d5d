/*
 * Runs a one-time skins-menu tutorial gated by the PlayerPrefs flag CLOSE_TUTORIAL: while it is 0,
 * enabling shows the arrow and hides the back button; ShowBackBotton sets it to 1, so later
 * enables show only the back button.
 */
using UnityEngine;

public class SkinsMenuTutorial : MonoBehaviour {
    public GameObject arrow;
    public GameObject backButton;

	void OnEnable () {
        if (PlayerPrefs.GetInt("CLOSE_TUTORIAL", 0) == 0)
        {
            NGUITools.SetActive(arrow, true);
            NGUITools.SetActive(backButton, false);
            Debug.Log("enableTuto");
        }
        else {
            NGUITools.SetActive(arrow, false);
            NGUITools.SetActive(backButton, true);
            Debug.Log("enableTutoOff");
        }
    }
    
    public void HideArrow() {
        if (PlayerPrefs.GetInt("CLOSE_TUTORIAL", 0) == 0)
        {
            NGUITools.SetActive(arrow, false);
            Debug.Log("hidearrow");
        }
    }

    public void ShowBackBotton() {
        if (PlayerPrefs.GetInt("CLOSE_TUTORIAL", 0) == 0)
        {
            Debug.Log("showBackBoton");
            NGUITools.SetActive(backButton, true);
            // Assumes backButton has a TweenScale component.
            backButton.GetComponent<TweenScale>().PlayForward();
            // Persisting 1 makes repeat calls of both public methods no-ops.
            PlayerPrefs.SetInt("CLOSE_TUTORIAL",1);
            PluginsManager.instance.AnalyticsTutorialCompleted();
        }
        
    }
}
