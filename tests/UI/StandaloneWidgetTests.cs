/*
 * Builds single UI widgets on a fresh engine and checks their behaviour in isolation. It covers
 * toggles moved between groups, a colour-type toggle button, and the camera viewport that
 * GUI3DRender fits to its rect. Each test creates the GameObjects directly, runs a frame where a
 * widget must wake first, and asserts on the result.
 */
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UI
{
	/// <summary>Widgets that run alone, on a fresh engine.</summary>
	public class StandaloneWidgetTests : EngineTest
	{
		private static UToggle Toggle(string name, UToggleGroup group)
		{
			var go = new GameObject(name);
			go.AddComponent<RectTransform>();
			UToggle toggle = go.AddComponent<UToggle>();
			// Each toggle starts on, so joining a group must turn the group's other toggles off.
			toggle.isOn = true;
			toggle.group = group;
			return toggle;
		}

		[Fact]
		public void Toggle_MovedToAnotherGroup_LeavesTheOldOne_AndTurnsTheNewOnesOthersOff()
		{
			UToggleGroup tabs = new GameObject("Tabs").AddComponent<UToggleGroup>();
			UToggleGroup pages = new GameObject("Pages").AddComponent<UToggleGroup>();
			UToggle page = Toggle("Page", pages);
			UToggle moved = Toggle("Tab", tabs);

			// Moving an on toggle into pages must remove it from tabs and turn page off.
			moved.group = pages;

			Assert.False(tabs.AnyTogglesOn());
			Assert.False(page.isOn);
			Assert.True(moved.isOn);
		}

		[Fact]
		public void ToggleButton_OfColourType_ColoursItsImageWithNoImagePairs()
		{
			RawImage fill = new GameObject("Fill").AddComponent<RawImage>();
			UToggleButton button = new GameObject("Sound").AddComponent<UToggleButton>();
			button.toggleType = EToggleType.COLOR;
			button.targetImage = fill;

			// The button paints its off colour once it has woken; no image pairs are set, so the
			// colour type is the only thing driving the image.
			Frames(1);
			Assert.Equal(button.colorOff, fill.color);

			button.ToggleFunction();
			Assert.Equal(button.colorOn, fill.color);
		}

		[Fact]
		public void GUI3DRender_PutsItsCameraOverTheRect_NotFromItsPivot()
		{
			var view = new GameObject("Portrait");
			RectTransform rect = view.AddComponent<RectTransform>();
			rect.sizeDelta = new Vector2(200, 100);
			// The rect is 200 by 100 around (640, 360) with the default centre pivot, so its
			// lower-left corner is at (540, 310).
			rect.position = new Vector3(640, 360, 0);
			GUI3DRender render = view.AddComponent<GUI3DRender>();
			render.canvas = view.AddComponent<Canvas>();
			var camera = new GameObject("Camera");
			camera.AddComponent<UnityEngine.Camera>();
			camera.transform.SetParent(view.transform);

			Frames(1);

			Rect shown = render.Cam.rect;
			// The viewport is the rect's lower-left corner and size divided by the screen size;
			// for example, x is 540 / Screen.width, compared to 5 places.
			Assert.Equal(540f / Screen.width, shown.x, 5);
			Assert.Equal(310f / Screen.height, shown.y, 5);
			Assert.Equal(200f / Screen.width, shown.width, 5);
		}
	}
}
