// Stand-in for the UnityEngine enums the game names (Unity engine), plus UnityEngine.Rendering's BlendMode/CullMode.
// Values the game or its assets name; KeyCode and SystemLanguage carry the fuller sets input and locale parsing use.
namespace UnityEngine
{
	/// <summary>
	/// Only these keys exist, with Unity's numbers. Any other Unity key name makes Enum.Parse throw
	/// here.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Insert = 277, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public enum Space { World = 0, Self = 1 }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, WP8Player = 18,
		BB10Player = 22,
	}

	/// <summary>
	/// Numbered from 0 with no Afrikaans or Faroese, so the integers differ from Unity's, where
	/// English is 10, not 9. Compare by name, not by number.
	/// </summary>
	public enum SystemLanguage
	{
		Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Finnish, French,
		German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai,
		Turkish, Ukrainian, Vietnamese, Unknown,
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	[System.Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61,
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public enum LightShadows { None, Hard, Soft }

	public enum ShadowProjection { CloseFit, StableFit }

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	[System.Flags]
	public enum DrivenTransformProperties
	{
		None = 0,
		AnchoredPositionX = 0x2, AnchoredPositionY = 0x4, AnchoredPosition = 0x6,
		AnchorMinX = 0x100, AnchorMinY = 0x200, AnchorMaxX = 0x400, AnchorMaxY = 0x800, Anchors = 0xF00,
		SizeDeltaX = 0x1000, SizeDeltaY = 0x2000, SizeDelta = 0x3000,
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public enum TouchScreenKeyboardType
	{
		Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress,
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode
	{
		Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha,
		SrcAlphaSaturate, OneMinusSrcAlpha,
	}

	public enum CullMode { Off, Front, Back }
}
