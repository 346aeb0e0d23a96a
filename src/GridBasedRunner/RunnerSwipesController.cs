/*
 * Touch control for the runner. Start publishes this component as the static Instance and
 * subscribes five handlers on SingleTouchManager, and OnDestroy removes the same five. Swipes map
 * to jump, dash and slide, and a tap uses the ability only when a hero is set. While the mouse
 * button or touch is held, Update also steers a continuous lateral position from the pointer's
 * horizontal screen position.
 */
using UnityEngine;
using Framework.Core;
using Framework;
namespace GridBasedRunner
{
	[RequireComponent(typeof(Runner))]
	public	class RunnerSwipesController : RunnerController
	{
		public static RunnerSwipesController Instance;
		public AnimationCurve FreeModeCurve;
		
		private void Start()
		{
			Instance = this;
			Manager<SingleTouchManager>.Instance.OnSwipeUp		+= SwipeUp;
			Manager<SingleTouchManager>.Instance.OnSwipeRight	+= SwipeRight;
			Manager<SingleTouchManager>.Instance.OnSwipeDown	+= SwipeDown;
			Manager<SingleTouchManager>.Instance.OnSwipeLeft	+= SwipedLeft;
			Manager<SingleTouchManager>.Instance.OnTap			+= Tap;
		}

		public void Update()
		{
			// Lane width comes from the current pattern, so free steering waits until one exists.
			if(Runner.Instance.CurrentModule == null || Runner.Instance.CurrentModule.Pattern == null)
				return;
			if(Input.GetMouseButton(0))
			{
				// FreeModeCurve output is remapped from -1..1 to 0..1 for the Lerp.
				float pos = FreeModeCurve.Evaluate(Input.mousePosition.x/Screen.width);
				pos = pos*0.5f+0.5f;
				// Spans three lanes: with GridSizeWidth 2, totalWidth is 3 and halfLaneWidth is 1,
				// so the range is -2..2, the centres of the outer lanes, and a mid-screen curve
				// value of 0 gives 0.
				float totalWidth = Runner.Instance.CurrentModule.Pattern.GridSizeWidth*3f*0.5f;
				float halfLaneWidth = Runner.Instance.CurrentModule.Pattern.GridSizeWidth*0.5f;
				Runner.Instance.FreeFromLanesPosition = Mathf.Lerp(-totalWidth+halfLaneWidth,totalWidth-halfLaneWidth,pos);
			}
		}
		
		protected override void OnDestroy()
		{
			Manager<SingleTouchManager>.Instance.OnSwipeUp		-= SwipeUp;
			Manager<SingleTouchManager>.Instance.OnSwipeRight	-= SwipeRight;
			Manager<SingleTouchManager>.Instance.OnSwipeDown	-= SwipeDown;
			Manager<SingleTouchManager>.Instance.OnSwipeLeft	-= SwipedLeft;
			Manager<SingleTouchManager>.Instance.OnTap			-= Tap;
		}

		private void SwipeUp(object sender, float value)
		{
			JumpWithCurve();
		}
		
		private void SwipeRight(object sender, float value)
		{
			DashRight();
		}
		
		private void SwipeDown(object sender, float value)
		{
			Slide();
		}
		
		private void SwipedLeft(object sender, float value)
		{
			DashLeft();
		}

		private void Tap()
		{
			if(Runner.Instance.CurrentHero != null)
				UseAbility();
		}
	}
}
