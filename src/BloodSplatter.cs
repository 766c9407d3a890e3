/*
 * Registers itself as the static instance when it wakes, then hides its object.
 */
using UnityEngine;

public class BloodSplatter : MonoBehaviour 
{
	public static BloodSplatter Instance;

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}
}
