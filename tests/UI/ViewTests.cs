/*
 * Checks UIManager's view handling on the booted game. It covers opening a view on a layer with
 * its info, refusing a second show of a view that is still animating in, showing a prefab whose
 * view is a derived type, and replacing main views while going back to the previous one. Tests
 * subscribe to UIManager's static events only inside try/finally and close their views with
 * CloseAll, so the shared UI is left clean.
 */
using System.Collections.Generic;
using Framework.UI;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.UI
{
	[Collection(BootedGame.Name)]
	public class ViewTests
	{
		private readonly BootedGame game;

		public ViewTests(BootedGame game)
		{
			this.game = game;
		}

		[Fact]
		public void ShowView_OpensPrefabOnLayerWithInfo_CloseViewClosesIt()
		{
			var events = new List<string>();
			// The events also fire for views other than the probe; these add null and are filtered
			// out before the comparison.
			UIManager.UIEventViewInfoHandler onShowed = (v, i) => events.Add(v is UiProbeView ? "showed" : null);
			UIManager.UIEventViewInfoHandler onClosed = (v, i) => events.Add(v is UiProbeView ? "closed" : null);
			UIManager.OnShowedView += onShowed;
			UIManager.OnClosedView += onClosed;
			try
			{
				var info = new ProbeInfo();
				UiProbeView view = Show<UiProbeView>(game, ViewLayers.Prompt, info);
				Assert.Same(info, view.Info);
				Assert.Equal("Prompt", view.transform.parent.name);
				// The layer object named Prompt sits directly under the UIManager canvas.
				Assert.Same(UIManager.Canvas.transform, view.transform.parent.parent);
				Assert.Equal("Prompt", view.GetComponent<Canvas>().sortingLayerName);

				UIManager.CloseView(view);
				// Two frames let the close finish, so Unity's null check then reports the view as
				// destroyed.
				game.Frames(2);
				Assert.True(view == null);
				Assert.Null(UIManager.GetInstance<UiProbeView>());
				Assert.Equal(new[] { "showed", "closed" }, events.FindAll(e => e != null));
			}
			finally
			{
				// The events are static, so the handlers must be removed even when an assert
				// fails; otherwise they would keep recording in later tests.
				UIManager.OnShowedView -= onShowed;
				UIManager.OnClosedView -= onClosed;
				game.CloseAll<UiProbeView>();
			}
		}

		[Fact]
		public void ShowView_OfATypeInTransition_IsRefused_ThenCloseAllViewOfTypeClosesIt()
		{
			UIManager.ShowView<UiSlowView>(ViewLayers.Prompt);
			game.Frames(3);
			// Three frames in, the first view is still animating in, so this second call must not
			// create another instance.
			UIManager.ShowView<UiSlowView>(ViewLayers.Prompt);
			// After 45 frames the single instance has reached its Idle animation state.
			game.Frames(45);

			UiSlowView[] shown = UIManager.GetInstances<UiSlowView>();
			Assert.Single(shown);
			Assert.True(shown[0].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));

			UIManager.CloseAllViewOfType<UiSlowView>();
			// Closing also animates, so the wait allows up to 90 frames.
			Assert.True(game.FramesUntil(() => UIManager.GetInstances<UiSlowView>().Length == 0, 90));
		}

		[Fact]
		public void ShowView_WhosePrefabHoldsADerivedView_CanBeShownAgainAfterClosing()
		{
			try
			{
				UIManager.ShowView<UiBaseView>(ViewLayers.Prompt);
				game.Frames(2);
				UiBaseView first = UIManager.GetInstance<UiBaseView>();
				// Asked for by the base type, the prefab yields its derived component, and
				// GetInstance still finds it.
				Assert.IsType<UiDerivedView>(first);

				UIManager.CloseView(first);
				game.Frames(2);
				UIManager.ShowView<UiBaseView>(ViewLayers.Prompt);
				game.Frames(2);

				UiBaseView second = UIManager.GetInstance<UiBaseView>();
				Assert.NotNull(second);
				// A second show after closing must create a new instance, not return the closed
				// one.
				Assert.NotSame(first, second);
			}
			finally
			{
				game.CloseAll<UiBaseView>();
			}
		}

		[Fact]
		public void MainViews_ReplaceEachOther_AndPreviousMainViewGoesBack()
		{
			Assert.True(game.FramesUntil(() => !UIManager.Transitioning));
			var infoA = new ProbeInfo();
			UIManager.ShowView<UiMainA>(ViewLayers.Main, infoA);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<UiMainA>() != null && !UIManager.Transitioning));
			UiMainA a = UIManager.GetInstance<UiMainA>();

			// The back call comes straight after the show, while B is still transitioning in.
			UIManager.ShowView<UiMainB>(ViewLayers.Main);
			// Back asked while B is still coming in is refused, so the stack keeps A.
			UIManager.PreviousMainView();
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<UiMainB>() != null && !UIManager.Transitioning));
			// B replaces A, so A is destroyed rather than hidden.
			Assert.True(a == null);
			Assert.Null(UIManager.GetInstance<UiMainA>());

			UIManager.PreviousMainView();
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<UiMainA>() != null && !UIManager.Transitioning));
			Assert.Null(UIManager.GetInstance<UiMainB>());
			// Going back rebuilds A with the info it was first shown with.
			Assert.Same(infoA, UIManager.GetInstance<UiMainA>().Info);
			game.CloseAll<UiMainA>();
		}
	}
}
