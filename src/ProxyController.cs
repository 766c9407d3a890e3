using UnityEngine;

/// <summary>
/// Another peer's player as this peer sees it: it follows the owner's pose, shows its shots and
/// bleeds where it is killed. Its BoxCollider is what shots hit.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class ProxyController : PlayerController 
{
    void Start()
    {
        NetworkedPlayer networkedPlayer = transform.parent.GetComponent<NetworkedPlayer>();
        networkedPlayer.ReceivedProxyPosition += position => transform.position = position;
        networkedPlayer.ReceivedProxyRotation += rotation => transform.rotation = rotation;
        networkedPlayer.ReceivedProxyFire += OnFire;
        networkedPlayer.GotKilled += () => ResourceHelper.SpawnBlood(transform.position);
    }
}
