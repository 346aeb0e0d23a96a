using IXSARIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Screens
{
	/// <summary>
	/// The toggle groups of the screens (J39-J47 widgets) on their other rules: the prefabs in
	/// tests/Resources/UI/ToggleGroups hold three toggles under a multi-select group whose first toggle is on, and
	/// under a single-select group that may be all off, with none on.
	/// </summary>
	public class ToggleGroupTests : EngineTest
	{
		private static Transform Spawn(string group)
		{
			Transform root = Object.Instantiate(Resources.Load<GameObject>("UI/ToggleGroups/" + group)).transform;
			Frames(1);
			return root;
		}

		private static void Tap(Transform root, string toggle)
		{
			EngineLoop.Click(root.Find(toggle).gameObject);
		}

		private static bool Shown(Transform root, string toggle)
		{
			return root.Find(toggle + "/On").gameObject.activeSelf;
		}

		[Fact]
		public void MultiSelect_AClickTurnsAToggleOnOrOff_ButNotTheLastOneOff()
		{
			Transform root = Spawn("MultiSelect");
			Tap(root, "ToggleB");
			Assert.True(Shown(root, "ToggleA") && Shown(root, "ToggleB"));

			Tap(root, "ToggleA");
			Assert.False(Shown(root, "ToggleA"));
			Tap(root, "ToggleB");
			Assert.True(Shown(root, "ToggleB"));
		}

		/// <summary>The first click turns a toggle on, a click on another moves the choice, a click on the chosen turns it off; a toggle destroyed leaves the others in step.</summary>
		[Fact]
		public void Offable_TheChoiceMovesAndTurnsOff_AndOutlivesADestroyedToggle()
		{
			Transform root = Spawn("Offable");
			Tap(root, "ToggleA");
			Assert.True(Shown(root, "ToggleA"));
			Tap(root, "ToggleB");
			Assert.True(Shown(root, "ToggleB") && !Shown(root, "ToggleA"));
			Tap(root, "ToggleB");
			Assert.False(Shown(root, "ToggleB"));

			Object.Destroy(root.Find("ToggleC").gameObject);
			Frames(1);
			Tap(root, "ToggleA");
			Tap(root, "ToggleB");
			Assert.True(Shown(root, "ToggleB") && !Shown(root, "ToggleA"));
		}
	}

	/// <summary>The justified grid centres a partly filled last row on its own.</summary>
	public class JustifiedGridTests : EngineTest
	{
		/// <summary>Seven cells in three columns from the upper right: the lone last cell sits under the middle column.</summary>
		[Fact]
		public void FromTheRight_TheLastRowsCellIsCentredUnderTheFullRows()
		{
			RectTransform grid = new GameObject("Grid").AddComponent<RectTransform>();
			grid.sizeDelta = new Vector2(300, 300);
			JustifiedGridLayoutGroup layout = grid.gameObject.AddComponent<JustifiedGridLayoutGroup>();
			layout.cellSize = new Vector2(100, 100);
			layout.startCorner = GridLayoutGroup.Corner.UpperRight;
			layout.childAlignment = TextAnchor.UpperCenter;
			RectTransform[] cells = new RectTransform[7];
			for (int i = 0; i < cells.Length; i++)
			{
				cells[i] = new GameObject("Cell" + i).AddComponent<RectTransform>();
				cells[i].SetParent(grid, false);
			}

			LayoutRebuilder.MarkLayoutForRebuild(grid);
			Assert.Equal(cells[1].anchoredPosition.x, cells[6].anchoredPosition.x);
			Assert.True(cells[0].anchoredPosition.x > cells[2].anchoredPosition.x);
		}
	}
}
