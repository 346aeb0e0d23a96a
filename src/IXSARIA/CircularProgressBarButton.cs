/*
 * Drives a circular progress display on a button by writing a fill value into the assigned
 * material's "Percent" shader float. The value is pushed on Awake, whenever ProgressBarValue is
 * set, and on every frame while UpdateEveryFrame is true. IsFull reports a value of 1 or more.
 */
namespace IXSARIA
{
    using Framework.UI;
    using UnityEngine;

    public class CircularProgressBarButton : UButton
    {
        public Material Material;
        public bool UpdateEveryFrame = true;

        private static string Percent = "Percent";
        /// <summary>
        /// Values above 1 also count as full, since the check is not an equality test.
        /// </summary>
        public bool IsFull
        {
            get { return this.progressBarValue >= 1.0F; }
        }

        public Texture SetIconTexture
        {
            set { this.Material.mainTexture = value;}
        }

        public float ProgressBarValue
        {
            get { return this.progressBarValue; }
            set
            {
                this.progressBarValue = value;
                this.UpdateProgressBar();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.UpdateProgressBar();
        }

        public virtual void Update()
        {
            if (this.UpdateEveryFrame)
            {
                this.UpdateProgressBar();
            }
        }

        public void UpdateProgressBar()
        {
            this.Material.SetFloat(Percent, this.progressBarValue);
        }
        private float progressBarValue;
    }
}
