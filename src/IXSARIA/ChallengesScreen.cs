/*
 * Loads the active challenges on Awake and shows the first two in the daily and weekly panels,
 * hiding any panel that has no challenge. The live screen is exposed through a static Instance.
 */
using UnityEngine;
using Framework.Localization;

namespace IXSARIA
{
    public class ChallengesScreen : Framework.UI.View
    {
        /// <summary>
        /// The static instance is set when the object is constructed and cleared in OnDestroy.
        /// </summary>
        public ChallengesScreen() : base()
        {
            instance = this;
        }

        private static ChallengesScreen instance = null;
        public static ChallengesScreen Instance {
            get {
                return instance;
            }
        }

        public ChallengeVisual daily;
        public ChallengeVisual weekly;

        public void Awake()
        {            
            Framework.Manager<ChallengeManager>.Instance.LoadChallenges();
            // Slot 0 feeds the daily panel and slot 1 the weekly panel. When slot 0 is missing,
            // both panels are hidden, even if slot 1 holds a challenge.
            if (Framework.Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Count > 0 && Framework.Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0] != null)
            {
                daily.InitPanel(Framework.Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0]);
                if (Framework.Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Count > 1 && Framework.Manager<ChallengeManager>.Instance.CurrentActiveChallenges[1] != null)
                {
                    weekly.InitPanel(Framework.Manager<ChallengeManager>.Instance.CurrentActiveChallenges[1]);
                }
                else
                {
                    weekly.gameObject.SetActive(false);
                }
            }
            else
            {
                daily.gameObject.SetActive(false);
                weekly.gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
            base.Start();
        }

        public override void OnDestroy ()
        {
            instance = null;
            base.OnDestroy ();
        }
    }
}
