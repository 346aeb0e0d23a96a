/*
 * Checks the input field and dropdown widget prefabs on the booted game. UiRecorder is wired in
 * the prefabs and records what they report. Text entry goes through the shared TextInputManager:
 * tapping a field's button opens the keyboard for that field, Type fills it, and Done or Cancel
 * ends the entry. Dispose runs one frame after each test so that the objects it destroyed are gone
 * before the next test.
 */
using System.Collections.Generic;
using Framework;
using Framework.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.UI
{
	/// <summary>Listener wired in the widget prefabs (tests/Resources/UI/Widgets).</summary>
	public class UiRecorder : MonoBehaviour
	{
		public List<string> Texts = new List<string>();
		public List<UDropdownItem> Items = new List<UDropdownItem>();

		/// <summary>
		/// Receives the text a field hands over when an entry is done, in arrival order.
		/// </summary>
		public void OnText(object sender, string text)
		{
			Texts.Add(text);
		}

		public void OnItem(UDropdownItem item)
		{
			Items.Add(item);
		}
	}

	[Xunit.Collection(BootedGame.Name)]
	public class WidgetTests : System.IDisposable
	{
		private readonly BootedGame game;

		/// <summary>A text field reads the aspect of the game's main camera when it wakes.</summary>
		public WidgetTests(BootedGame game)
		{
			this.game = game;
		}

		public void Dispose()
		{
			// Object.Destroy takes effect at the end of the frame, so this frame clears out the
			// widgets destroyed by the test.
			game.Frames(1);
		}

		private static TextInputManager Keyboard
		{
			get { return Manager<TextInputManager>.Instance; }
		}

		private GameObject Spawn(string widget)
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("UI/Widgets/" + widget));
			// One frame lets the prefab wake before it is tapped.
			game.Frames(1);
			return go;
		}

		private static void Tap(GameObject root, string child)
		{
			// Click returns whether the click reached the child, so a blocked or missing button
			// fails here.
			Assert.True(EngineLoop.Click(root.transform.Find(child).gameObject));
		}

		[Fact]
		public void InputField_TakesTheKeyboardText_AndHandsItToCallOnDone()
		{
			GameObject go = Spawn("UiInputField");
			UInputField field = go.GetComponent<UInputField>();

			Tap(go, "Button");
			Assert.True(Keyboard.keyboardIsActive);
			Keyboard.Type("http://127.0.0.1:8000/bundles");
			// The field shows the typed text without its "/bundles" path, and that shortened text
			// is what Done hands on.
			Assert.Equal("http://127.0.0.1:8000", field.Input.text);
			Keyboard.Done();

			Assert.False(Keyboard.keyboardIsActive);
			Assert.Equal(new[] { "http://127.0.0.1:8000" }, go.GetComponent<UiRecorder>().Texts);
			Assert.Equal("http://127.0.0.1:8000", field.CurrentText);
			Assert.True(field.HasChanged);
			Object.Destroy(go);
		}

		[Fact]
		public void Keyboard_ReachesOnlyTheFieldThatOpenedIt_AndCancelRestoresTheLastText()
		{
			GameObject a = Spawn("UiInputField");
			GameObject b = Spawn("UiInputField");

			Tap(a, "Button");
			Keyboard.Type("one");
			Keyboard.Done();
			Tap(b, "Button");
			Keyboard.Type("two");
			Keyboard.Done();
			Tap(a, "Button");
			Keyboard.Type("three");
			// Cancel on the third entry reports nothing and puts back "one", the last text field a
			// confirmed.
			Keyboard.Cancel();

			Assert.Equal("one", a.GetComponent<UInputField>().CurrentText);
			Assert.Equal(new[] { "one" }, a.GetComponent<UiRecorder>().Texts);
			// The keyboard reports each entry only to the field whose button opened it.
			Assert.Equal(new[] { "two" }, b.GetComponent<UiRecorder>().Texts);
			Object.Destroy(a);
			Object.Destroy(b);
		}

		[Fact]
		public void Dropdown_OpensItsList_AndAPickedItemSetsTheInputAndHiddenValue()
		{
			GameObject go = Spawn("UiDropdown");
			UDropdown dropdown = go.GetComponent<UDropdown>();
			dropdown.AddItemToList("Local", "http://127.0.0.1:8000");
			dropdown.AddItemToList("QA", "qa");
			GameObject list = go.transform.Find("Scroll").gameObject;
			Transform content = go.transform.Find("Scroll/Content");

			Tap(go, "Button");
			Assert.True(list.activeSelf);
			// Content's children are the items in the order they were added, so child 0 is
			// "Local".
			Assert.True(EngineLoop.Click(content.GetChild(0).gameObject));

			Assert.False(list.activeSelf);
			Assert.Equal("Local", dropdown.Input.text);
			Assert.Equal("http://127.0.0.1:8000", dropdown.HiddenValue);
			Assert.True(dropdown.HasChanged);
			Assert.Equal(new[] { content.GetChild(0).GetComponent<UDropdownItem>() }, go.GetComponent<UiRecorder>().Items);

			Tap(go, "Button");
			Assert.True(EngineLoop.Click(content.GetChild(0).gameObject));
			// Picking the item that is already chosen leaves HasChanged false.
			Assert.False(dropdown.HasChanged);
			// Find with the value "qa" returns the second item.
			Assert.Same(content.GetChild(1).GetComponent<UDropdownItem>(), dropdown.Find("qa", true));
			// With the two items added above, the content is 80 units tall.
			Assert.Equal(80f, content.GetComponent<RectTransform>().sizeDelta.y);
			Object.Destroy(go);
		}
	}
}
