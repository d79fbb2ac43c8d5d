/*
 * Turns its own GameObject on or off, either at once or after a 0.2-second delay.
 */
using UnityEngine;

public class Activator : MonoBehaviour
{
    public void MySetActive(){
        gameObject.SetActive( true );

    }

    public void ActivateWithDelay(){

        Invoke("MySetActive", .2f);
    }

    public void MySetDeactive(){
        gameObject.SetActive( false );

    }


}
