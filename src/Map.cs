/*
 * Turns clicks on a screen-space map into movement orders for the player's navigation agent. Start
 * maps the ground collider's XZ bounds onto a square that runs from the screen origin to the
 * screen height, and WorldToMap and MapToWorld convert between the two by linear remapping. A
 * click is projected down onto the ground, a path is computed, drawn as a line and stored on the
 * confirm button. OnMoveConfirm then applies that stored path, so it relies on a click having
 * stored one first.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class Map : MonoBehaviour
{
    [SerializeField]
    private Image _mapImage;

    [SerializeField]
    private Collider _ground;

    [SerializeField]
    private LineRenderer _lineRenderer;

    [SerializeField]
    private NavMeshAgent _playerNavMesh;

    public AudioClip onPathConfirmFX;
    public ConfirmButton _confirmButton;
    
    /// <summary>
    /// These are corners of the ground bounds and of the map square. Start sets them, and both
    /// conversions use them.
    /// </summary>
    private Vector3 _groundBotLeft;
    private Vector3 _groundTopRight;
    private Vector3 _mapBotLeft;
    private Vector3 _mapTopRight;

    private AudioSource _audioSource;

    public NavMeshAgent PlayerNavMesh
    {
        get
        {
            // When no agent was assigned in the inspector, this falls back to the agent on the
            // first-person controller's object and caches it.
            if(_playerNavMesh == null)
            {
                _playerNavMesh = FirstPersonController.Instance.GetComponent<NavMeshAgent>();
            }
            return _playerNavMesh;
        }
    }

    public void Start()
    {
        Bounds b = _ground.bounds;
        _confirmButton.Visible = false;
        _groundBotLeft = b.center - b.extents;
        _groundTopRight = b.center + b.extents;

        _mapBotLeft = new Vector3(0, 0);
        // The map is a square Screen.height wide on both axes, starting at the bottom-left of the
        // screen. A 1080-pixel-high screen gives 0 to 1080 on x and y.
        _mapTopRight = new Vector3(Screen.height, Screen.height);

        _audioSource = GetComponent<AudioSource>();

        // Zero vertices keep the path line hidden until a click draws one.
        _lineRenderer.SetVertexCount(0);
    }

    public void HideMoveConfirmAndPathLine()
    {
        _confirmButton.Visible = false;
        _lineRenderer.SetVertexCount(0);
        _confirmButton.TargetPath = null;
    }

    public void OnMapClick()
    {
        Debug.Log("Got map click");
        Vector3 mapMousePosition = new Vector3(
            Input.mousePosition.x,
            Input.mousePosition.y,
            0);
        Vector3 worldMapMousePosition = MapToWorld(mapMousePosition);
        RaycastHit hit;
        // The ray starts one ground-bounds height above the ground's centre height and casts
        // straight down to find the surface under the click.
        Ray ray = new Ray(worldMapMousePosition + Vector3.up * _ground.bounds.size.y, Vector3.down);
        if (!Physics.Raycast(ray, out hit, float.PositiveInfinity))
        {
            return;
        }

        // Ok, we have a valid location given the ground collider. Let's see if it's reachable.
        NavMeshPath path = new NavMeshPath();
        // When no path is found the method returns early, so the previous line and button stay as
        // they were.
        if (!PlayerNavMesh.CalculatePath(hit.point, path))
        {
            Debug.Log("Didn't find valid nav");
            return;
        }
        foreach(var c in path.corners)
        {
            Debug.DrawRay(c, Vector3.up * 100, Color.red, 5.0f);  
        }
        Debug.Log("Found nav " + path.corners.Length + " points");

        // From here, it's just a matter of vertex count and line positions:
        Vector3[] positions = new Vector3[path.corners.Length + 1];
        // Slot 0 holds the agent's current position so the line starts at the player, and corner
        // i-1 fills slot i. A three-corner path therefore gives four vertices.
        positions[0] = WorldToMap(PlayerNavMesh.transform.position);
        for (int i = 1; i < positions.Length; i++)
            positions[i] = WorldToMap(path.corners[i-1]);
        _lineRenderer.SetVertexCount(positions.Length);
        for (int i = 0; i < positions.Length; i++)
            _lineRenderer.SetPosition(i, positions[i]);

        _confirmButton.Visible = true;
        // The button keeps the world-space path for OnMoveConfirm.
        _confirmButton.TargetPath = path;
    }

    public void OnMoveConfirm()
    {
        _audioSource.PlayOneShot(onPathConfirmFX);
        PlayerNavMesh.SetPath(_confirmButton.TargetPath);
        // The path's last corner is the destination, and the waypoint marker is placed there.
        Vector3 destination = _confirmButton.TargetPath.corners[_confirmButton.TargetPath.corners.Length - 1];
        WayPoint.Instance.transform.position = destination;
        WayPoint.Instance.gameObject.SetActive(true);
        // Clearing afterwards drops the stored path, so another confirm needs a new click.
        HideMoveConfirmAndPathLine();
    }

    private float Remap(float value, float from1, float to1, float from2, float to2)
    {
        // This is a linear remap. Mapping 25 from the range 0–100 onto 0–1080 gives 25 / 100 ×
        // 1080 = 270.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public Vector3 WorldToMap(Vector3 worldPoint)
    {
        Vector3 mapPoint;
        mapPoint.x = Remap(worldPoint.x, _groundBotLeft.x, _groundTopRight.x, _mapBotLeft.x, _mapTopRight.x);
        // Map y follows world z because the map looks down on the ground plane.
        mapPoint.y = Remap(worldPoint.z, _groundBotLeft.z, _groundTopRight.z, _mapBotLeft.y, _mapTopRight.y);
        mapPoint.z = 0;

        return mapPoint;
    }

    public Vector3 MapToWorld(Vector3 mapPoint)
    {
       // position  = [(high2 - low2) * (value - low1)] / (high1 - low1)) + low2
        Vector3 worldPoint;
        worldPoint.x = Remap(mapPoint.x, _mapBotLeft.x, _mapTopRight.x, _groundBotLeft.x, _groundTopRight.x);
        // Height is fixed at the ground's centre, and OnMapClick then finds the real surface by
        // raycasting from there.
        worldPoint.y = _ground.bounds.center.y;
        worldPoint.z = Remap(mapPoint.y, _mapBotLeft.y, _mapTopRight.y, _groundBotLeft.z, _groundTopRight.z);

        return worldPoint;
    }
}
