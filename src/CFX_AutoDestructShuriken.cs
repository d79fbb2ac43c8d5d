/*
 * Each time it is enabled, deactivates its own GameObject after _delay seconds.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
    public  float _delay;

    void OnEnable(){
        Invoke( "MyDestroy", _delay );
    }

    void MyDestroy(){
        gameObject.SetActive( false );
    }
}
