using System.Collections;
using UnityEngine;

/// <summary>
/// This class zooms the camera in and out,
/// animating the field of view and the scope HUD's alpha
/// </summary>
public class WeaponScope : MonoBehaviour {
    public float zoomFOV = 10.0f;
    public float originalFOV = 60.0f;
    public ScopeHUD scopeHud;
    public float zoomSpeed;

    private Camera _playerCam;
    private bool _isZooming;

    private ZoomButton _zoomButton;

    /// <summary>
    /// Links itself to the first ZoomButton found. Both a ScopeHUD and a ZoomButton must exist in
    /// the scene.
    /// </summary>
    void Awake()
    {
        scopeHud = FindObjectOfType<ScopeHUD>();
        _playerCam = GetComponent<Camera>();
        scopeHud.Visible = false;

        _zoomButton = FindObjectOfType<ZoomButton>();
        _zoomButton.weaponScope = this;
    }

    private IEnumerator ZoomInCORO()
    {
        scopeHud.StopZoomAudio();

        _isZooming = true;
        // Starts from the current field of view, which may be partway through the zoom-out.
        float initialFOV = _playerCam.fieldOfView;
        float elapsedTime = 0.0f;
        // The duration follows from the speed. For example, from 60 to 10 at 100 per second takes
        // 0.5 s. A zoomSpeed of zero gives infinity.
        float animationTime = Mathf.Abs(zoomFOV - initialFOV) / zoomSpeed;

        scopeHud.Visible = _isZooming;
        scopeHud.PlayZoomInAudio();

        // The loop stops early if Zoom is turned off, so the zoom-out coroutine takes over from
        // the current field of view.
        while (elapsedTime < animationTime && _isZooming)
        {
            float animationPct = elapsedTime / animationTime;
            scopeHud.Alpha = animationPct;

            elapsedTime += Time.deltaTime;

            _playerCam.fieldOfView = Mathf.Lerp(initialFOV, zoomFOV, animationPct);

            yield return new WaitForEndOfFrame();
        }

        // A zoom that ran to its end reaches its target and stops its sound; one turned around
        // midway leaves both to the zoom-out.
        if(_isZooming)
        {
            scopeHud.Alpha = 1;
            _playerCam.fieldOfView = zoomFOV;
            scopeHud.StopZoomAudio();
        }
    }
    
    private IEnumerator ZoomOutCORO()
    {
        scopeHud.StopZoomAudio();
        scopeHud.PlayZoomOutAudio();

        _isZooming = false;
        // Starts from the current field of view, which may be partway through the zoom.
        float initialFOV = _playerCam.fieldOfView;
        float elapsedTime = 0.0f;
        float animationTime = Mathf.Abs(originalFOV - initialFOV) / zoomSpeed;

        while (elapsedTime < animationTime && !_isZooming)
        {
            float animationPct = elapsedTime / animationTime;
            scopeHud.Alpha = 1 - animationPct;

            elapsedTime += Time.deltaTime;

            _playerCam.fieldOfView = Mathf.Lerp(initialFOV, originalFOV, animationPct);

            yield return new WaitForEndOfFrame();
        }

        if(!_isZooming)
        {
            _playerCam.fieldOfView = originalFOV;
            scopeHud.StopZoomAudio();
        }
        // Hides the HUD only if zoom was not turned on again during the fade.
        scopeHud.Visible = _isZooming;
    }

    public void ZoomOn()
    {
        Zoom = true;
    }

    public void ZoomOff()
    {
        Zoom = false;
    }

    public bool Zoom
    {
        get
        {
            return _isZooming;
        }
        // Starts a coroutine only when the state changes, so repeated sets do nothing.
        set
        {
            if (value && !_isZooming)
            {
                StartCoroutine(ZoomInCORO());
            }
            else if (!value && _isZooming)
            {
                StartCoroutine(ZoomOutCORO());
            }
        }
    }
}
