using System.Collections.Generic;
using Framework;
using Framework.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
	public class TouchTests : EngineTest
	{
		private readonly List<string> events = new List<string>();

		public TouchTests()
		{
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Core/Touch"));
			Frames(1);
			SingleTouchManager touch = Manager<SingleTouchManager>.Instance;
			touch.OnSwipeUp += (sender, length) => events.Add("up " + (int)length);
			touch.OnSwipeDown += (sender, length) => events.Add("down " + (int)length);
			touch.OnSwipeLeft += (sender, length) => events.Add("left " + (int)length);
			touch.OnSwipeRight += (sender, length) => events.Add("right " + (int)length);
			touch.OnTap += () => events.Add("tap");
		}

		private static void Drag(Vector3 from, Vector3 to)
		{
			EngineLoop.MousePosition(from);
			EngineLoop.MouseDown(0);
			Frames(1);
			EngineLoop.MousePosition(to);
			Frames(1);
			EngineLoop.MouseUp(0);
			Frames(1);
		}

		/// <summary>
		/// J4: a drag longer than the threshold (5% of 1280 = 64 px) is one swipe the way it mostly went; a short one is a
		/// tap, except in the lowest fifth of the screen.
		/// </summary>
		[Theory]
		[InlineData(600, 400, 700, 400, "right 100")]
		[InlineData(600, 400, 500, 430, "left 104")]
		[InlineData(600, 400, 640, 480, "up 89")]
		[InlineData(600, 400, 600, 300, "down 100")]
		[InlineData(600, 400, 630, 400, "tap")]
		[InlineData(600, 100, 600, 100, "")]
		public void MouseDragsBecomeSwipesOrTaps(float x0, float y0, float x1, float y1, string expected)
		{
			Drag(new Vector3(x0, y0, 0), new Vector3(x1, y1, 0));

			Assert.Equal(expected, string.Join(" ", events));
		}
	}
}
