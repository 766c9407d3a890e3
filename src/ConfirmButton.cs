/*
 * Exposes a UI object's active state as a Visible flag and holds a NavMeshPath that another
 * component stores and later reads back.
 */
using UnityEngine;

public class ConfirmButton : MonoBehaviour 
{
    private GameObject _gameObject;

    private NavMeshPath _targetPath;

    void Awake()
    {
        _gameObject = gameObject;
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

    public NavMeshPath TargetPath
    {
        get
        {
            return _targetPath;
        }
        set
        {
            _targetPath = value;
        }
    }
}
