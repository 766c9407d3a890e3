using UnityEngine;

/// <summary>
/// Holds zoom while Fire1 is pressed, for testing the scope without the UI.
/// </summary>
public class TestScopeHUD : MonoBehaviour {

    public WeaponScope weaponScope;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        weaponScope.Zoom = Input.GetButton("Fire1");
	}
}
