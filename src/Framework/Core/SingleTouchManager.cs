using UnityEngine;

namespace Framework.Core
{
	using Framework.Utilities;

	[System.Serializable]
	public class SingleTouchManager : Manager<SingleTouchManager> 
	{
		public event GenericEventHandler OnTouchDown;
		public event GenericEventHandler OnTouchDrag;
		public event GenericEventHandler OnTouchUp;
		
		public event FloatEventHandler OnSwipeUp;
		public event FloatEventHandler OnSwipeRight;
		public event FloatEventHandler OnSwipeDown;
		public event FloatEventHandler OnSwipeLeft;

        public event GenericEventHandler OnTap;

        public bool IsDown
        {
            get
            {
                return pressed;
            }
        }

		public float SwipeDistanceThreshold;

		private Vector2 StartPos;
		private Vector2 EndPos;

		private bool pressed;
		
		/// <summary>
		/// Uses mouse button 0, which Unity also drives from the first touch. pressed blocks a
		/// second down event until the next up.
		/// </summary>
		void DetectButtonUpAndDown()
		{
			//On Button Down
			if ((Input.GetMouseButtonDown(0)) && pressed==false)
			{
				pressed = true;
				StartPos = Input.mousePosition;

				if(OnTouchDown!=null) OnTouchDown();
			}

			//On Button Drag
			if (pressed)
			{
				EndPos = Input.mousePosition;
			}

			//On Button Up
			if (Input.GetMouseButtonUp(0) && pressed)
			{
				pressed = false;
				EndPos = Input.mousePosition;

				if(OnTouchUp!=null) OnTouchUp();
			}
		}

		void Start()
		{
            OnTouchUp += DetectTap;
		}
		
		void Update ()
		{
			DetectButtonUpAndDown();
            DetectSwipes();
        }

		void DetectSwipes()
		{
			//Swipe Check
			Vector2 SwipeVector = EndPos - StartPos;

			float length = SwipeVector.magnitude;

			// The threshold is a fraction of screen width. For example, 0.1 on a 1080-wide screen
			// needs more than 108 pixels.
			bool doISwipe = length > (Screen.width * SwipeDistanceThreshold);

			//If the swipe distance is too short, consider it as a touch and search for more swipes
			if(!doISwipe)
			{
				return;
			}
			
			// A direction more than 60 degrees from horizontal has |dot| above 0.5 and counts as
			// vertical. Exactly 60 degrees counts as horizontal.
			float x = Mathf.Abs(Vector2.Dot(SwipeVector.normalized, Vector2.up));

			//Vertical Swipe
			if(x > 0.50f)
			{
				if(SwipeVector.y > 0) //UP
				{
					// Clearing pressed and moving StartPos ends the gesture, so one drag raises at
					// most one swipe.
					pressed = false;
					StartPos = Input.mousePosition;

					if(OnSwipeUp!=null)OnSwipeUp(this,length);
				}
				else //DOWN
				{
					pressed = false;
					StartPos = Input.mousePosition;

					if(OnSwipeDown!=null)OnSwipeDown(this,length);
				}
			}
			//Horizontal Swipe
			else
			{
				if(SwipeVector.x > 0) //RIGHT
				{
					pressed = false;
					StartPos = Input.mousePosition;

					if(OnSwipeRight!=null)OnSwipeRight(this,length);
				}
				else //LEFT
				{
					pressed = false;
					StartPos = Input.mousePosition;

					if(OnSwipeLeft!=null)OnSwipeLeft(this,length);
				}
			}
		}

        /// <summary>
        /// Runs from OnTouchUp, so EndPos and StartPos hold the finished touch.
        /// </summary>
        void DetectTap()
        {
            //Swipe Check
            Vector2 SwipeVector = EndPos - StartPos;

            float length = SwipeVector.magnitude;

            bool doISwipe = length > (Screen.width * SwipeDistanceThreshold);

            //If the player is in the lower 1/5 of the screen, don't check for taps
            if(EndPos.y < Screen.height / 5)
            {
                return;
            }
            
            //If the touch was a swipe, it's not a tap
            if (doISwipe)
            {
                return;
            }

            if (OnTap != null)
                OnTap();
        }
	}
}
