/*
 * On Awake, picks the Amazon or Android Swrve wrapper by checking the lower-cased device model for
 * amazon, adds it to this persistent object and initializes it.
 */
using System;
using UnityEngine;

public class SwrveInitializer : MonoBehaviour
{
	public bool isSandbox;

	void Awake ()
	{
		DontDestroyOnLoad (this);

		Swrve swrveInstance = null;
		string model = SystemInfo.deviceModel.ToLower ();
		if (model.Contains ("amazon")) {
			swrveInstance = gameObject.AddComponent<SwrveAmazon> ();
		} else {
			swrveInstance = gameObject.AddComponent<SwrveAndroid> ();
		}

		swrveInstance.Init (isSandbox);
		
	}
}
