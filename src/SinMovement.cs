/*
 * Moves this object back and forth between pointA and pointB. The sine value is mapped from -1..1
 * to 0..1, giving one full cycle every 2π/speed seconds.
 */
using UnityEngine;

public class SinMovement : MonoBehaviour {

    public Transform pointA;
    public Transform pointB;

    public float speed = 1f;

    private void FixedUpdate () {

        transform.position = Vector3.Lerp (this.pointA.position, this.pointB.position, Mathf.Sin (Time.fixedTime * this.speed) * 0.5f + 0.5f);
    }

}
