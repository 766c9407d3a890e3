using UnityEngine;

/// <summary>
/// Follows the spectated player while a killed player waits to respawn. Last Awake wins as
/// Instance.
/// </summary>
public class SpectatorCamera : MonoBehaviour 
{
    public static SpectatorCamera Instance;

    public ProxyController SpectatorTarget;

    void Awake()
    {
        Instance = this;
    }

    void Update() 
    {
        if(SpectatorTarget == null)
            return;
        transform.position = SpectatorTarget.transform.position;
        transform.rotation = SpectatorTarget.transform.rotation;
    }
}
