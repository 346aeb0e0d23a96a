using Framework;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Framework.Core
{
public class QualityManager : Manager<QualityManager> {
	private const int QualityCategoryCount = 6;
	
	//---

	public enum Device
	{
		//iOS
		iPad2Gen,
		iPhone4S,		
		iPad3Gen,
		iPhone5,		
		iPodTouch5Gen,
		iPadMini1Gen,		
		iPad4Gen,		
		iPhone5C,	
		iPhone5S,	
		iPadAir1,		
		iPadMini2Gen,	
		iPhone6,	
		iPhone6Plus,		
		iPadMini3Gen,
		iPadAir2,
		iPhone6S,
		iPhone6SPlus,
		iPadMini4Gen,
		iPadPro1Gen,
		
		//iOS unknown
		iPhoneUnknown,
		iPadUnknown,
		iPodTouchUnknown,
		iOSUnknown,
		
		//Android Samsung
		AndroidS3,
		AndroidS4,
		AndroidS5,
		AndroidS6,
		AndroidS7,
		AndroidUnknown,
		
		//Desktop
		Windows,
		Mac,
		
		PS4,
		XboxOne,

		DeviceUnknown,
	};
	
	//---
	
	public enum Category
	{
		Fastest,
		Fast,
		Simple,
		Good,
		Beautiful,
		Fantastic,
	};

	[System.Serializable]
	private class CategoryForDeviceDictionary : UDictionary<Device, Category>
	{
	}
	[SerializeField] CategoryForDeviceDictionary categoryForDevice = new CategoryForDeviceDictionary();
	
	//---
	
	private Device currentDevice;
	public Category defaultCategory;
	private Category currentCategory;
	
	//---
	
	public bool overrideEditorDevice = false;
	public Device overridedEditorDevice;
	
	public bool overrideEditorCategory = false;
	public Category overridedEditorCategory;

	//---
	
	public Device CurrentDevice { get { return currentDevice; } }
	public Category CurrentCategory { get { return currentCategory; } }

	//================================================================================
	// UNITY
	//================================================================================

	void Awake()
	{
		DetectDevice ();
		SelectCategory ();
	}

	//--------------------------------------------------------------------------------

	private void DetectDevice()
	{
		currentDevice = Device.DeviceUnknown;

		#if UNITY_EDITOR
		currentDevice = overrideEditorDevice ? overridedEditorDevice : Device.DeviceUnknown;
		#else

		if (SystemInfo.processorCount <= 2)
		{
			currentDevice = Device.AndroidS3;
		}
		else if (SystemInfo.processorCount <= 4)
		{
            if (SystemInfo.processorFrequency < 1800 && SystemInfo.systemMemorySize <= 2000)
                currentDevice = Device.AndroidS3;
            else if (SystemInfo.processorFrequency <= 1900 && SystemInfo.systemMemorySize <= 2000)
                currentDevice = Device.AndroidS4;
            else if (SystemInfo.processorFrequency <= 2000 && SystemInfo.systemMemorySize <= 2000)
                currentDevice = Device.AndroidS5;
            else if (SystemInfo.processorFrequency <= 2000 && SystemInfo.systemMemorySize <= 3000)
                currentDevice = Device.AndroidS6;
            else if (SystemInfo.processorFrequency <= 2200 && SystemInfo.systemMemorySize <= 4000)
                currentDevice = Device.AndroidS7;
            else
                currentDevice = Device.AndroidUnknown;
        }
		else
		{
			// Many cores... more than 4.
			currentDevice = Device.AndroidUnknown;
		}
		#endif
	}

	//--------------------------------------------------------------------------------

	private void SelectCategory ()
	{
		List<int> deviceKeys = new List<int>(categoryForDevice.Count);
		foreach (KeyValuePair<Device, Category> pair in categoryForDevice)
		{
			deviceKeys.Add((int)pair.Key);
		}
		deviceKeys.Sort();

		bool found = false;
		for (int i = 0; i < deviceKeys.Count; ++i)
		{
			if (currentDevice <= (Device)deviceKeys[i])
			{
				currentCategory = categoryForDevice[(Device)deviceKeys[i]];
				found = true;
				break;
			}
		}

		if (!found)
		{
			currentCategory = defaultCategory;
		}
	}
}
}
