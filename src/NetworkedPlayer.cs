/*
 * Links one networked player object to a local visual: the owning peer gets a first-person
 * controller, other peers get a proxy, and either is parented under this object. Position and
 * rotation travel through OnSerializeNetworkView, where the owner pulls them from the Get events
 * and receivers push them out through the Received events. FireWeapon judges hits on the shooter's
 * side, sends a buffered Killed RPC to the victim and sends a Fire RPC to all peers for effects.
 * On the server, the local player's object also spawns the networked server object that runs the
 * round countdown.
 */
using UnityEngine;
using System;

/// <summary>
/// NetworkedPlayer Script
/// 
/// This needs to be attached to a NetworkView
/// Do not attach this to your player
/// It will be instantiated at runtime by a NetworkManager
/// 
/// If this instance is yours (ie you spawned it), 
/// then it will instantiate the right 3rd/1st person prefab
/// Otherwise (not your instance), it too will spawn the right prefab
/// 
/// 
/// Its role on either instance is to:
///   - Serialize its NetworkView
///   - Serialize owner's position/rotation
///   - Receive the owner's position/rotation and pass it on to the proxy
///   
/// </summary>

[RequireComponent(typeof(NetworkView))]
public class NetworkedPlayer : MonoBehaviour 
{
    public FirstPersonController FirstPersonPrefab;
    public NetworkServer NetworkedServerPrefab;
    public ProxyController ThirdPersonPrefab;

    [SerializeField]
    protected KillAnnouncement _killAnnouncemntPanel;

    /// <summary>
    /// Subscribers supply the owner's pose for sending. If either one is missing, the previous pose
    /// is sent again.
    /// </summary>
    public event Func<Vector3> GetFirstPersonPosition;
    public event Func<Quaternion> GetFirstPersonRotation;

    /// <summary>
    /// These are raised with every pose read from the stream.
    /// </summary>
    public event Action<Vector3> ReceivedProxyPosition;
    public event Action<Quaternion> ReceivedProxyRotation;

    /// <summary>
    /// Every peer raises this from the Fire RPC, passing the hit point and normal.
    /// </summary>
    public event Action<Vector3, Vector3> ReceivedProxyFire;

    /// <summary>
    /// Each peer raises this when the Killed RPC arrives.
    /// </summary>
    public event Action GotKilled;

    public NetworkedPlayerData PlayerData { get; private set;}

    private NetworkView _networkView;

    private Vector3 position;
    private Quaternion rotation;

    /// <summary>
    /// This is the round length in seconds handed to the countdown, so 300 shows as 05:00.
    /// </summary>
    public int GameTime = 300;

    public bool IsMine
    {
        get
        {
            return _networkView.isMine;        
        }
    }

    private void Start()
    {
        // IsMine reads this cache, so it is usable only from Start onward.
        _networkView = networkView;
        PlayerData = GetComponent<NetworkedPlayerData>();

        Transform childTransform;               
        if(IsMine)
        {
            // Only the owning peer looks up the announcement panel, because kills are announced
            // only on the shooter's own screen.
            _killAnnouncemntPanel = FindObjectOfType<KillAnnouncement>();
            if(_killAnnouncemntPanel != null)
                _killAnnouncemntPanel.Hide();

            FirstPersonController fpc = (FirstPersonController)Instantiate(FirstPersonPrefab, Vector3.zero, Quaternion.identity);
            childTransform = fpc.transform;
            // Controller state changes are copied into the player data, which serializes them to
            // other peers.
            fpc.OnStateChange += OnStateChange;

            // These setters also send buffered RPCs, so peers that join later receive the name and
            // colour.
            PlayerData.Name = NetworkedPlayerData.LocalPlayerName;
            PlayerData.Color = NetworkedPlayerData.LocalPlayerColor;

            // Only on the server does the local player spawn the server object and start its
            // countdown.
            if(Network.isServer)
            {
                NetworkServer server = (NetworkServer)Network.Instantiate(NetworkedServerPrefab, Vector3.zero, Quaternion.identity, 0);
                server.StartCountdown(GameTime);
            }
        }
        else 
        {
            ProxyController p = (ProxyController)Instantiate(ThirdPersonPrefab);
            childTransform = p.transform;
        }
   
        // Parenting the visual and zeroing its local position makes it follow this object's
        // transform.
        childTransform.parent = transform;
        childTransform.localPosition = Vector3.zero;
    }

    void OnStateChange(PlayerController.State state)
    {
        PlayerData.State = state;
    }

    void OnSerializeNetworkView(BitStream stream)
    {
        if(stream.isReading)
        {
            // Reads must follow the write order below: position first, then rotation.
            stream.Serialize(ref position);
            stream.Serialize(ref rotation);
            if(ReceivedProxyPosition != null)
                ReceivedProxyPosition(position);
            if(ReceivedProxyRotation != null)
                ReceivedProxyRotation(rotation);
        }
        else 
        {
            if(GetFirstPersonPosition != null && GetFirstPersonRotation != null)
            {
                position = GetFirstPersonPosition();
                rotation = GetFirstPersonRotation();
            }
            stream.Serialize(ref position);
            stream.Serialize(ref rotation);
        }
    }

    public void FireWeapon(RaycastHit hit)
    {
        // A miss leaves hit.transform null, which skips the kill check and the bullet hole.
        var hitTransform = hit.transform;
        bool isHitConnected = false;
        if(hitTransform != null)
        {
            // Checking the root reaches the NetworkedPlayer above a collider that sits on its
            // parented visual.
            var otherNetworkedPlayer = hitTransform.root.GetComponent<NetworkedPlayer>();
            // Only a target in the WAIT state counts as a kill. Hits on players in any other state
            // fall through to the effects below.
            if(otherNetworkedPlayer != null && otherNetworkedPlayer.PlayerData.State == PlayerController.State.WAIT)
            {
                if(IsMine && _killAnnouncemntPanel != null)
                {
                    _killAnnouncemntPanel.Announce("You killed " + otherNetworkedPlayer.PlayerData.Name);
                }

                isHitConnected = true;
                // AllBuffered also delivers the kill to peers that join later.
                otherNetworkedPlayer.networkView.RPC("Killed", RPCMode.AllBuffered);
                // Kills are counted on the shooter's object and reach other peers through
                // NetworkedPlayerData serialization.
                PlayerData.Kills++;
            }
        }
        // A bullet hole is spawned only when something was hit and it was not a player killed by
        // this shot.
        _networkView.RPC("Fire", RPCMode.All, hit.point, hit.normal, hitTransform != null && !isHitConnected);
    }

    [RPC]
    private void Killed()
    {
        // Only the victim's owning peer counts the death. Other peers receive it through
        // serialization.
        if(networkView.isMine)
            PlayerData.Deaths++;

        if(GotKilled != null)    
            GotKilled();
    }

    [RPC]
    private void Fire(Vector3 hitPosition, Vector3 hitNormal, bool spawnBulletHole)
    {
        if(spawnBulletHole)
        {
            // With the negated normal, SpawnBulletHole places the hole 0.01 units off the surface
            // and points its forward into the surface.
            ResourceHelper.SpawnBulletHole(hitPosition, -hitNormal);
        }

        if(ReceivedProxyFire != null)
            ReceivedProxyFire(hitPosition, hitNormal);
    }
}
