/*
 * Keeps the component alive across scene loads and adds either the Amazon or the Android helper,
 * chosen by the device model.
 */
using UnityEngine;

public class AdjustInitializer : MonoBehaviour
{
	public bool isSandbox = false;

	void Awake ()
	{
		DontDestroyOnLoad (this);

		AdjustHelper helper;

		// For example, a model of "Amazon KFTT" matches once lowercased.
		if (SystemInfo.deviceModel.ToLower().Contains("amazon")) {
			// amazon
			helper = gameObject.AddComponent<AdjustAmazon> ();
		} else {
			// android
			helper = gameObject.AddComponent<AdjustAndroid> ();
		}

		// Passes on the flag set in the inspector.
		helper.Init (isSandbox);
	}
}
