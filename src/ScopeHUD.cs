/*
 * Drives the scope overlay's alpha, whether its object is active, and the zoom sounds. One
 * AudioSource plays both clips as one-shots, and StopZoomAudio halts whatever is playing on an
 * AudioSource of this object.
 */
using UnityEngine;

/// <summary>
/// This class is used to control the ScopeObject's CanvasGroup and AudioSource
/// It's a satellite to the WeaponScope class
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(AudioSource))]
public class ScopeHUD : MonoBehaviour {
    public AudioClip zoomInAudio;
    public AudioClip zoomOutAudio;

    private GameObject _gameObject;
    private CanvasGroup _canvasGroup;
    private AudioSource _audioSource;

    void Awake()
    {
        _gameObject = gameObject;
        _canvasGroup = GetComponent<CanvasGroup>();
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlayZoomInAudio()
    {
        _audioSource.PlayOneShot(zoomInAudio);
    }

    public void PlayZoomOutAudio()
    {
        _audioSource.PlayOneShot(zoomOutAudio);
    }

    public void StopZoomAudio()
    {
        // This uses the component's audio shortcut to reach an AudioSource on this object, not the
        // cached field.
        if(audio.isPlaying)
            audio.Stop();
    }

    public float Alpha
    {
        get
        {
            return _canvasGroup.alpha;
        }
        set
        {
            // At alpha 0 the overlay is invisible even while its object stays active.
            _canvasGroup.alpha = value;
        }
    }

    public bool Visible
    {
        get
        {
            return _gameObject.activeInHierarchy;
        }
        set
        {
            // The check skips the toggle before Awake has cached the object or after the object is
            // destroyed.
            if(_gameObject)
                _gameObject.SetActive(value);
        }
    }

    void Update() 
    {
    }
}
