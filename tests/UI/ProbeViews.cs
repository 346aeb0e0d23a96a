using System.Collections;
using Framework.UI;

namespace Game.Tests.UI
{
	// Views that only the UI tests show; their prefabs are tests/Resources/UI/<Type>/<Type>.json.

	public class ProbeInfo : IViewInfo
	{
	}

	public abstract class ProbeView : View
	{
		public IViewInfo Info;
		public bool Loaded;

		public override void Init(IViewInfo viewInfo)
		{
			Info = viewInfo;
		}

		public override IEnumerator Load()
		{
			yield return null;
			Loaded = true;
		}
	}

	public class UiProbeView : ProbeView
	{
	}

	/// <summary>Its prefab's controller starts in a one-second "Intro" state.</summary>
	public class UiSlowView : ProbeView
	{
	}

	public class UiTargetView : ProbeView
	{
	}

	public class UiMainA : ProbeView
	{
	}

	public class UiMainB : ProbeView
	{
	}

	/// <summary>Its prefab holds a UiDerivedView.</summary>
	public class UiBaseView : ProbeView
	{
	}

	public class UiDerivedView : UiBaseView
	{
	}
}
