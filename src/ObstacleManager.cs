/*
 * Picks which basket and which obstacles to switch on for the saved current level, reading every
 * threshold from PlayerPrefs with built-in defaults. Awake compares the level against a falling
 * series of thresholds, and the first one it exceeds decides which objects are activated. Above
 * the mid-basket limit the small basket is always on, with at most two extra obstacles. Nothing
 * here deactivates objects, so any object not chosen keeps the active state set in the scene.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour {

    public GameObject smalBasket;
    public GameObject midBasket;
    public GameObject bigBasket;

    public GameObject block1;

    public GameObject rain;

    public GameObject skull;

    public GameObject block2;

    private void Awake () {
        // This is the step between obstacle tiers; with the defaults it is 5 - 3 = 2. If it is
        // zero, every threshold equals the start level, so the first branch catches every level
        // above it.
        var levelDiff = PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) - PlayerPrefs.GetInt ("MID_BASKET_MAX_LEVEL", 3);

        // The thresholds are checked from highest to lowest, so only the first match applies. With
        // the defaults, levels 28 and up get only the small basket, 6–7 get skull, 8–9 get rain,
        // 10–11 get block2, and so on.
        if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 11) {
            this.smalBasket.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 10) {
            this.smalBasket.SetActive (true);
            this.rain.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 9) {
            this.smalBasket.SetActive (true);
            this.block1.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 8) {
            this.smalBasket.SetActive (true);
            this.block2.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 7) {
            this.smalBasket.SetActive (true);
            this.skull.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 6) {
            this.smalBasket.SetActive (true);
            this.block1.SetActive (true);
            this.rain.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 5) {
            this.smalBasket.SetActive (true);
            this.block2.SetActive (true);
            this.rain.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 4) {
            this.smalBasket.SetActive (true);
            this.skull.SetActive (true);
            this.rain.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 3) {
            this.block1.SetActive (true);
            this.smalBasket.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff * 2) {
            this.block2.SetActive (true);
            this.smalBasket.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5) + levelDiff) {
            this.smalBasket.SetActive (true);
            this.rain.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("OBSTACLE1_START_LEVEL", 5)) {
            this.smalBasket.SetActive (true);
            this.skull.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("MID_BASKET_MAX_LEVEL", 3)) {
            this.smalBasket.SetActive (true);
        } else if (PlayerPrefs.GetInt ("CurrentLevel", 1) > PlayerPrefs.GetInt ("BIG_BASKET_MAX_LEVEL", 1)) {
            this.midBasket.SetActive (true);
        } else {
            this.bigBasket.SetActive (true);
        }
    }

}
