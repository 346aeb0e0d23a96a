// Stand-in for SwrveComponent (Swrve Unity SDK): the SDK's scene component. No Swrve server is reached; Init is
// recorded (Initialised) and logged with Debug.Log, as are the SDK's calls (see SwrveUnity.SwrveSDK).
using UnityEngine;
using SwrveUnity;

public class SwrveComponent : MonoBehaviour
{
	static SwrveComponent instance;

	// The SDK's component would sit in the scene; here it is made on first use and kept across scene loads.
	public static SwrveComponent Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("SwrveComponent");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SwrveComponent>();
			}
			return instance;
		}
	}

	public SwrveConfig Config = new SwrveConfig();
	public SwrveSDK SDK = new SwrveSDK();

	// Set by Init.
	public bool Initialised { get; private set; }

	void Awake()
	{
		if (instance == null)
			instance = this;
	}

	public void Init(int appId, string apiKey)
	{
		Initialised = true;
		Debug.Log("SwrveComponent.Init(" + appId + ", " + apiKey + ") app store " + Config.AppStore + ", push " + Config.PushNotificationEnabled);
	}
}
