using UnityEngine;

/// <summary>
/// Casts a ray along the shooting camera's forward direction when fire is called
/// and returns what it hit
/// </summary>
public class RaycastWeapon : MonoBehaviour 
{
    private Transform _transform;

    private Camera _shootingCamera;
    private Transform _shootingCameraTransform;

    void Awake()
    {
        _transform = transform;
        _shootingCamera = GetComponent<Camera>();
        _shootingCameraTransform = _shootingCamera.transform;
    }

    /// <summary>
    /// Fires from this object along the camera forward. With no hit, the default RaycastHit has a
    /// null transform.
    /// </summary>
    public RaycastHit Fire()
    {
        Ray ray = new Ray(_transform.position, _shootingCameraTransform.forward);
        RaycastHit hitInfo;
        // The inverted mask hits every layer except the bit set in 0x200.
        Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, ~0x200);

        return hitInfo;
    }
	
    void Update() 
    {
    }
}
