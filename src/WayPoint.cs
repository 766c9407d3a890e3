using UnityEngine;

/// <summary>
/// Marks where the player walks to. Last Awake wins as Instance. The object starts inactive.
/// </summary>
public class WayPoint : MonoBehaviour 
{
    public static WayPoint Instance;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }
}
