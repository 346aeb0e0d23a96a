using System.Collections.Generic;
using Framework;
using Framework.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
	/// <summary>A manager of the test boot prefab (Start/Boot): it notes when it is given the profile and when it starts.</summary>
	public class StartProbe : Manager<StartProbe>
	{
		public static readonly List<string> Calls = new List<string>();

		private string Name
		{
			get { return transform.parent == null ? "root" : "child"; }
		}

		public override void Deserialize()
		{
			Calls.Add(Name + " Deserialize " + Preference.ActiveProfile.GetValue<int>("probe"));
		}

		private void Start()
		{
			Calls.Add(Name + " Start");
		}
	}

	public class BootOrderTests : EngineTest
	{
		/// <summary>
		/// The Universe, first on the boot object, reads the saved profile and raises
		/// OnProfileLoaded, then hands the profile to every manager on the object and under it
		/// (Deserialize), all before the first manager's Start.
		/// </summary>
		[Fact]
		public void UniverseHandsTheSavedProfileToEveryManagerBeforeTheirStart()
		{
			Preference.Load();
			Preference.ActiveProfile.SetValue("probe", 7);
			Preference.Save();
			StartProbe.Calls.Clear();
			GenericEventHandler loaded = () => StartProbe.Calls.Add("profile loaded");
			Preference.OnProfileLoaded += loaded;
			try
			{
				Object.Instantiate(Resources.Load<GameObject>("Start/Boot"));
				Frames(2);
			}
			finally
			{
				Preference.OnProfileLoaded -= loaded;
			}

			Assert.Equal(new[] { "profile loaded", "root Deserialize 7", "child Deserialize 7", "root Start", "child Start" }, StartProbe.Calls);
		}
	}
}
