using UnityEngine;

/// <summary>
/// Keeps a pooled audio source on the object that played it: each frame, while target is set,
/// this object moves to the target's position.
/// </summary>
public class AudioFalow : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target != null)
            transform.position = target.position;
    }
}
