/*
 * Runs a rain round that shows the rain effects, loops the rain sound, pushes every listed ball
 * sideways during play, and flashes thunder at random intervals.
 */
using UnityEngine;

public class Rain : MonoBehaviour {


    public GameObject rainFX;
    public Rigidbody[] balls;
    public GameManager gameManager;
    public Renderer thunder;
    public AnimationCurve thunderCurve;
    private float thunderProgress;
    private float thunderReload;

    public GameObject leftRain;
    public GameObject rightRain;

    public GameObject leftWind;
    public GameObject rightWind;
    private float direction = 1.5f;

    private AudioSource rainLoop;


    private void OnEnable () {
        // A negative target that the falling thunderProgress must pass before the next flash,
        // which sets the quiet gap.
        thunderReload = Random.Range (-8, -20);
        this.rainFX.SetActive (true);
        this.rainLoop = AudioManager.PLAY (null, "Rain", 0.5f);
        this.rainLoop.loop = true;
        // Random.Range(0, 100) returns 0–99, so the right side is chosen for 49 of 100 values. The
        // sign of direction flips the push in FixedUpdate.
        if (Random.Range (0, 100) > 50) {
            leftRain.SetActive (false);
            leftWind.SetActive (false);
            rightRain.SetActive (true);
            rightWind.SetActive (true);
            this.direction = 1f;
        } else {
            rightRain.SetActive (false);
            rightWind.SetActive (false);
            leftRain.SetActive (true);
            leftWind.SetActive (true);
            this.direction = -1f;
        }
    }

    private void OnDisable () {
        if (this.rainLoop != null)
            this.rainLoop.Stop ();
    }

    private void FixedUpdate () {
        if (this.gameManager.GetGameState () == GameState.INGAME) {
            for (int i = 0; i < this.balls.Length; i++) {
                // The push is added on every physics step, but only while the game state is
                // INGAME.
                this.balls[i].AddForce (-transform.right * this.direction);
            }
        }
    }

    private void Update () {
        // The flash shows while progress falls from 1 to about 0.01, lasting about a second at the
        // rate below. Its alpha comes from the curve. With a reload of -10, the next flash comes
        // roughly 11 seconds after the last one starts.
        if (this.thunderProgress > 0.01f) {
            this.thunder.enabled = true;
            this.thunder.material.SetColor ("_TintColor", new Color (1, 1, 1, this.thunderCurve.Evaluate (this.thunderProgress)));
        } else {
            this.thunder.enabled = false;
            if (this.thunderProgress < this.thunderReload) {
                this.thunderProgress = 1;
                this.thunderReload = Random.Range (-8, -30);
                AudioManager.PLAY (null, "Thunder", 1f);
            }
        }
        this.thunderProgress -= Time.deltaTime * 1f;
    }

}
