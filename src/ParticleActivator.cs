/*
 * Emits particles from the given emitter when PlayParticles is called.
 */
using UnityEngine;

public class ParticleActivator : MonoBehaviour
{
    public ParticleEmitter particles;
    public void PlayParticles()
    {
        particles.Emit();
    }
}
