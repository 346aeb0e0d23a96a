/*
 * Holds audio, graphics and gameplay option values. The static graphics fields reach the engine
 * only when ApplyOption copies them into Unity's QualitySettings, which ApplyGraphics triggers, so
 * edits stay inert until then.
 */
using UnityEngine;
using System;
using IXSARIA;

namespace Framework.Core
{
	/// <summary>
	/// The Option Manager.
	/// </summary>

	[Serializable()]
	public class OptionManager : Manager<OptionManager>
	{
		public float 					MusicVolume;
		public float 					SfxVolume;

		[Range(1, 10)]
		public static int 				PixelLightCount;
		[Range(128, 4096)]
		public static int 				MasterTextureLimit = 0;
		public static AnisotropicFiltering TextureAnisoTropy;
		/// <summary>
		/// Starts at 0, which Unity's vSyncCount reads as no vertical sync.
		/// </summary>
		public static int 				VSync = 0;
		[Range(1, 8)]
		public static int 				AA;
		public static ShadowProjection 	ShadowProjection;
		[Range(1, 1024)]
		public static float 			ShadowDistance;
		[Range(1, 1024)]
		public static float 			ShadowNearPlaneOffset;
		public static int 				ShadowCascades = 0;

		public bool 					GodMode;
		[Range(1, 25)]
		public int 						Xp;
		
		/// <summary>
		/// Pushes every static graphics field into QualitySettings in one pass; MusicVolume,
		/// SfxVolume, GodMode and Xp are not applied here.
		/// </summary>
		public static void ApplyOption()
		{
			QualitySettings.pixelLightCount = PixelLightCount;
			QualitySettings.masterTextureLimit = MasterTextureLimit;
			QualitySettings.anisotropicFiltering = TextureAnisoTropy;
			QualitySettings.vSyncCount = VSync;
			QualitySettings.antiAliasing = AA;
			QualitySettings.shadowProjection = ShadowProjection;
			QualitySettings.shadowDistance = ShadowDistance;
			QualitySettings.shadowNearPlaneOffset = ShadowNearPlaneOffset;
			QualitySettings.shadowCascades = ShadowCascades;
		}
		
		public void ApplyGraphics()
		{
			ApplyOption();
		}

		public void ResetProfile()
		{
		}
	}
}
