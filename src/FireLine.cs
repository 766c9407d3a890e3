/*
 * Sends a trail-drawing object from a shot's source toward its target and hides it on arrival, so
 * each Show call draws one streak.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class FireLine : MonoBehaviour 
{
    public float speed = 40f;

    private Transform _transform;
    private Vector3 _target;

    private GameObject _gameObject;
    
    void Awake()
    {
        _transform = transform;
        _gameObject = gameObject;
        _gameObject.SetActive(false);
    }

    public void Show(Vector3 source, Vector3 target)
    {
        // Deactivating before moving and then reactivating restarts the object even while an
        // earlier shot is still in flight.
        _gameObject.SetActive(false);
        _transform.position = source;
        _target = target;
        _gameObject.SetActive(true);
    }

    void Update() 
    {
        // Each frame covers a fixed fraction of the remaining gap, so the object slows near the
        // target: at speed 40 and 60 fps about two thirds of the gap closes per frame, and above 1
        // Lerp clamps and snaps it there.
        _transform.position = Vector3.Lerp(_transform.position, _target, speed * Time.deltaTime);
        // The 0.01 threshold ends the otherwise endless approach.
        if(Vector3.Distance(_transform.position, _target) < 0.01f)
            _gameObject.SetActive(false);
    }
}
