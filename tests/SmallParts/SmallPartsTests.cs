/*
 * Checks the small standalone behaviours on a fresh engine: list concatenation, height clamping, a
 * pop-in scale animation, the spline editor's shared line material and font selection by language.
 * Each test builds its object or loads its asset, runs a frame where the behaviour needs one, and
 * asserts on the result.
 */
using System.Collections.Generic;
using Framework.Localization;
using GridBasedRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests.SmallParts
{
	/// <summary>J50: the small parts' jobs.</summary>
	public class SmallPartsTests : EngineTest
	{
		[Fact]
		public void XListSum_IsTheItemsOfBothInOrder_LeavingThemUnchanged()
		{
			XList<int> a = new XList<int> { 1, 2 };
			XList<int> b = new XList<int> { 3 };
			// + yields a new sequence with a's items followed by b's, here 1, 2, 3; the Count
			// checks afterwards show that both operands keep their own items.
			Assert.Equal(new[] { 1, 2, 3 }, a + b);
			Assert.Equal(2, a.Count);
			Assert.Single(b);
		}

		[Fact]
		public void ForceHeight_KeepsTheObjectAtItsHeight()
		{
			GameObject sky = new GameObject("SkyBox");
			sky.transform.position = new Vector3(1, 5, 2);
			sky.AddComponent<ForceHeight>().Height = 0.5f;
			// One frame is enough for the component to clamp y to 0.5 while x and z stay
			// unchanged.
			Frames(1);
			Assert.Equal(new Vector3(1, 0.5f, 2), sky.transform.position);
		}

		[Fact]
		public void PosAndScaleAnim_PopsTheObjectOut_ThenSettlesAtFullSize()
		{
			GameObject missile = new GameObject("Missile");
			missile.transform.localScale = Vector3.one * 0.2f;
			missile.AddComponent<PosAndScaleAnim>();
			Frames(1);
			// After the first frame the scale has overshot past 1.2, up from the 0.2 it started
			// at.
			Assert.True(missile.transform.localScale.x > 1.2f);
			Frames(60);
			// Within 60 more frames the scale must settle at 1, compared to two decimal places.
			Assert.Equal(1f, missile.transform.localScale.x, 2);
		}

		[Fact]
		public void SplinePatternEditor_DrawsEveryFrameWithTheOneLineMaterial()
		{
			GameObject module = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Framework/CurvedModule"));
			SplinePatternEditor editor = module.AddComponent<SplinePatternEditor>();
			editor.spline = module.GetComponent<Module>().Spline;
			editor.Pattern = Resources.Load<Pattern>("Level/Patterns/Obstacles");
			editor.SelectedRows = new List<int>();
			// The first render call sets the static material; the second call must reuse that same
			// instance instead of making a new one.
			editor.OnRenderObject();
			Material material = SplinePatternEditor.lineMaterial;
			editor.OnRenderObject();
			Assert.Same(material, SplinePatternEditor.lineMaterial);
		}

		[Theory]
		[InlineData("fr", "FrenchFont")]
		[InlineData("de", "DefaultFont")]
		public void FontSet_GivesTheFontOfTheLanguage_ElseTheDefault(string locale, string font)
		{
			// "fr" has a font of its own; "de" has none, so the set falls back to its default
			// font.
			LocalizationManager.Load(locale);
			FontSet set = Resources.Load<FontSet>("SmallParts/FontSet");
			Assert.Equal(font, set.ActiveFont.Object.name);
		}
	}
}
