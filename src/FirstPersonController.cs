using UnityEngine;

/// <summary>
/// The own player: its camera and weapon, the agent that walks it, and its death and respawn.
/// Spawned by the owner's NetworkedPlayer, which is its parent.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class FirstPersonController : PlayerController 
{
    public static FirstPersonController Instance;

    public RaycastWeapon weapon;

    /// <summary>
    /// Seconds a killed player waits before playing on.
    /// </summary>
    public int respawnTime = 5;

    private NetworkedPlayer _networkedPlayer;
    private RespawnTimer _respawnTimer;
    private int _respawnTimeRemain;

    /// <summary>
    /// The fire button fires through this controller. The respawn timer is found while it is
    /// still shown, then hidden until a death.
    /// </summary>
    void Awake()
    {
        Instance = this;
        FindObjectOfType<ZoomButton>().fireButton.GetComponent<FireButton>()._firstPersonController = this;
        _respawnTimer = FindObjectOfType<RespawnTimer>();
        _respawnTimer.Hide();
    }

    void Start()
    {
        _networkedPlayer = transform.parent.GetComponent<NetworkedPlayer>();
        _networkedPlayer.GetFirstPersonPosition += () => transform.position;
        _networkedPlayer.GetFirstPersonRotation += () => transform.rotation;
        _networkedPlayer.ReceivedProxyFire += OnFire;
        _networkedPlayer.GotKilled += OnGotKilled;
    }

    /// <summary>
    /// Only a waiting player fires; the dead wait out their respawn.
    /// </summary>
    public void Fire()
    {
        if(CurrentState == State.WAIT)
            _networkedPlayer.FireWeapon(weapon.Fire());
    }

    /// <summary>
    /// Spectates another player while the respawn countdown runs.
    /// </summary>
    void OnGotKilled()
    {
        CurrentState = State.DEAD;
        BloodSplatter.Instance.gameObject.SetActive(true);
        SpectatorCamera.Instance.SpectatorTarget = FindObjectOfType<ProxyController>();
        _respawnTimeRemain = respawnTime;
        _respawnTimer.Text = _respawnTimeRemain.ToString();
        _respawnTimer.Show();
        InvokeRepeating("LowerRespawnTime", 1, 1);
    }

    private void LowerRespawnTime()
    {
        _respawnTimeRemain--;
        _respawnTimer.Text = _respawnTimeRemain.ToString();
        if(_respawnTimeRemain == 0)
        {
            CancelInvoke();
            CurrentState = State.WAIT;
            BloodSplatter.Instance.gameObject.SetActive(false);
            _respawnTimer.Hide();
            SpectatorCamera.Instance.SpectatorTarget = null;
        }
    }
}
