using UnityEngine;
using System;

/// <summary>
/// Base of the first-person and proxy controllers: the player's state, and the shot that every
/// peer shows through NetworkedPlayer.ReceivedProxyFire.
/// </summary>
public class PlayerController : MonoBehaviour 
{
    /// <summary>
    /// WAIT comes first, so it is the state a new player starts in.
    /// </summary>
    public enum State
    {
        WAIT,
        DEAD
    }

    public WeaponFlash weaponFlash;
    public FireLine fireLine;

    public event Action<State> OnStateChange;

    private State _currentState;
    public State CurrentState
    {
        get
        {
            return _currentState;
        }
        set
        {
            _currentState = value;
            if(OnStateChange != null)
                OnStateChange(value);
        }
    }

    /// <summary>
    /// The flash, then the tracer from the flash's position to the hit point.
    /// </summary>
    protected void OnFire(Vector3 hitPosition, Vector3 hitNormal)
    {
        weaponFlash.Fire();
        fireLine.Show(weaponFlash.transform.position, hitPosition);
    }
}
