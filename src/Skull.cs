/*
 * Swings the skull between two rotations on a repeating cycle shaped by an animation curve.
 */
using UnityEngine;

public class Skull : MonoBehaviour {

    public GameObject skullRoot;
    public Transform skull;
    public AnimationCurve skullCurve;
    public Vector3 rotationA;
    public Vector3 rotationB;


    private float skullprogress;
    private float skullreload;

    private void OnEnable () {
        this.skullRoot.SetActive (true);
        // skullprogress starts at 0 and falls 0.4 per second, so the first swing begins after
        // about 0.25 seconds.
        this.skullreload = -0.1f;
    }

    private void FixedUpdate () {

        if (this.skullprogress > 0.01f) {
            this.skull.localRotation = Quaternion.Lerp (Quaternion.Euler (this.rotationA), Quaternion.Euler (this.rotationB), this.skullCurve.Evaluate (this.skullprogress));
        } else {
            this.skull.localRotation = Quaternion.Lerp (Quaternion.Euler (this.rotationA), Quaternion.Euler (this.rotationB), 0);
            // Each swing takes 2.5 seconds, from 1 down to 0.01. After that the skull rests at
            // rotationA for about 0.5 seconds, until progress drops below -0.2.
            if (this.skullprogress < this.skullreload) {
                this.skullprogress = 1;
                this.skullreload = -0.2f;
            }
        }
        this.skullprogress -= Time.deltaTime * 0.4f;
    }
}
