using UnityEngine;

static public class ResourceHelper
{
    static private readonly GameObject _bulletHolePrefab;
    static private readonly GameObject _bloodSpillPrefab;

    static private Transform _fxHolder;

    /// <summary>
    /// Loads from Resources once on first use.
    /// </summary>
    static ResourceHelper()
    {
        _bulletHolePrefab = Resources.Load<GameObject>("BulletHole");
        _bloodSpillPrefab = Resources.Load<GameObject>("Blood Spill");
    }

    /// <summary>
    /// The shared parent for all effects, made on first use and anew after a level load destroys it
    /// with the scene.
    /// </summary>
    static private Transform FxHolder
    {
        get
        {
            if (_fxHolder == null)
                _fxHolder = new GameObject("FX Holder").transform;
            return _fxHolder;
        }
    }

    static public void SpawnBlood(Vector3 position)
    {
        GameObject go = (GameObject)GameObject.Instantiate(_bloodSpillPrefab, position, Quaternion.identity);
        go.transform.parent = FxHolder;
        GameObject.Destroy(go, 5);
    }

    static public void SpawnBulletHole(Vector3 position, Vector3 normal)
    {
        // Pulled 0.01 units back along the normal. SpawnBulletHole is called with the inverted
        // surface normal, so the hole sits just off the surface.
        position -= normal * 0.01f;
        GameObject hole = (GameObject)GameObject.Instantiate(_bulletHolePrefab, position, Quaternion.identity);
        hole.transform.forward = normal;
        hole.transform.parent = FxHolder;
        // Holes are removed after 20 seconds and blood after 5, so effects do not pile up.
        GameObject.Destroy(hole, 20);
    }
}
