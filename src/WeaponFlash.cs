/*
 * Plays the flash particle system, including its child systems, on each Fire call.
 */
using UnityEngine;

public class WeaponFlash : MonoBehaviour 
{
    public ParticleSystem FlashParticleSystem;

	public void Fire()
    {
        FlashParticleSystem.Play(true);
    }
}
