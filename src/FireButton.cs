/*
 * Forwards a button click to the controller's Fire method.
 */
using UnityEngine;

public class FireButton : MonoBehaviour 
{
    public FirstPersonController _firstPersonController;

	public void OnClick()
    {
        _firstPersonController.Fire();
    }
}
