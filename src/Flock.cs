/*
 * Exposes the object's world position and rotation as properties that read and write the Transform
 * cached in Awake.
 */
using UnityEngine;

public class Flock : MonoBehaviour {
    private Transform _transform;

    private void Awake() {
        _transform = transform;
    }

    public Vector3 Position { get { return _transform.position; } set { _transform.position = value; } }
    public Quaternion Rotation { get { return _transform.rotation; } set { _transform.rotation = value; } }
}
