/*
 * Restarts the tweens of one group that sit on this same GameObject. The object is activated first
 * so the tweens can run. Child objects are not searched.
 */
using UnityEngine;

public class PlayTweenGroup : MonoBehaviour {

    public void PlayTweenGroup0()
    {
        gameObject.SetActive(true);
        // Each matching tween is reset before it plays forward, so a repeat call starts over
        // instead of continuing.
        UITweener[] components = GetComponents<UITweener>();

        for (int i = 0; i < components.Length; i++)
        {
            if (components[i].tweenGroup == 0)
            {
                components[i].ResetToBeginning();
                components[i].PlayForward();
            }
        }
    }

    public void PlayTweenGroup1()
    {
        gameObject.SetActive(true);
        UITweener[] components = GetComponents<UITweener>();

        for (int i = 0; i < components.Length; i++)
        {
            if (components[i].tweenGroup == 1)
            {
                components[i].ResetToBeginning();
                components[i].PlayForward();
            }
        }
    }
}
