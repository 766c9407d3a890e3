/*
 * Holding the button zooms the scope and swaps the map button for the fire button, and releasing
 * it reverses both.
 */
using UnityEngine;

public class ZoomButton : MonoBehaviour 
{
    public WeaponScope weaponScope;

	public GameObject fireButton;
    public GameObject mapButton;

    public void OnPointerUp()
    {
        weaponScope.Zoom = false;
		fireButton.SetActive(false);
        mapButton.SetActive(true);
    }

    public void  OnPointerDown()
    {
        weaponScope.Zoom = true;
		fireButton.SetActive(true);
        mapButton.SetActive(false);
    }
}
