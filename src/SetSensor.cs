/*
 * Moves the sensor transform onto this object's position each time it is enabled.
 */
using UnityEngine;

public class SetSensor : MonoBehaviour {

    [SerializeField] public Transform _sensorTransform;

    private void OnEnable () {
        this._sensorTransform.position = transform.position;
    }

}
