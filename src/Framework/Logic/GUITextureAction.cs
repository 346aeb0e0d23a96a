/*
 * Draws one texture into a screen rectangle on each Draw call, tinted by color. scaleMode,
 * alphaBlend and imageAspect are passed straight to GUI.DrawTexture. Each setting is a private
 * serialized field exposed through an inspected property, and Play only returns false.
 */
using UnityEngine;
using Framework.Localization;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "GUI Texture")]
    [AddComponentMenu("")]
    public class GUITextureAction : LogicAction
    {
        [SerializeField]
        private TextureID texture;
        /// <summary>
        /// The default rectangle has zero size, so nothing appears until a size is set.
        /// </summary>
        [SerializeField]
        private Rect position = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
        [SerializeField]
        private Color color = Color.white;
        [SerializeField]
        private ScaleMode scaleMode = ScaleMode.ScaleAndCrop;
        [SerializeField]
        private bool alphaBlend = true;
        /// <summary>
        /// The width-to-height ratio GUI.DrawTexture uses for the image. Unity uses the texture's
        /// own ratio only when this value is 0, so the default of 1 treats every image as square.
        /// </summary>
        [SerializeField]
        private float imageAspect = 1.0f;

        [Inspect]
        public TextureID Texture
        {
            get { return this.texture; }
            set { this.texture = value; }
        }

        [Inspect]
        public Rect Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        [Inspect]
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        [Inspect]
        public ScaleMode ScaleMode
        {
            get { return this.scaleMode; }
            set { this.scaleMode = value; }
        }

        [Inspect]
        public bool AlphaBlend
        {
            get { return this.alphaBlend; }
            set { this.alphaBlend = value; }
        }

        [Inspect]
        public float ImageAspect
        {
            get { return this.imageAspect; }
            set { this.imageAspect = value; }
        }

        public override bool Play()
        {
            return false;
        }

        public override void Draw()
        {
            base.Draw();
            // Returns before GUI.color is changed when no texture reference is set, so there is
            // nothing to restore.
            if (this.texture == null)
                return;

            Color oldColor = GUI.color;

            GUI.color = this.color;
            GUI.DrawTexture(this.position, (Texture2D)this.texture, scaleMode, alphaBlend, imageAspect);

            GUI.color = oldColor;
        }
    }
}
