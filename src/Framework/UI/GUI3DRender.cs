using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// Renders a child camera into the screen area this UI rect covers, so 3D models appear in the
    /// UI, also in the editor.
    /// </summary>
    [ExecuteInEditMode]
    public class GUI3DRender : MonoBehaviour
    {
        public Canvas canvas;
        public RectTransform ThisRectT;
        public UnityEngine.Camera Cam;
        public float orthographicSize = 1;

        // Use this for initialization
        void Start()
        {
            // Expects the camera as the first child and fails if there is none.
            Cam = transform.GetChild(0).GetComponent<UnityEngine.Camera>();

            Cam.gameObject.AddComponent<RectTransform>();

            ThisRectT = transform as RectTransform;
        }

        void OnGUI()
        {
            // Scales the depth by the canvas factor so models keep their proportions as the canvas
            // scales.
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, canvas.scaleFactor);

            // Camera rects use 0 to 1 screen fractions from their bottom-left corner, e.g. x 540 on
            // a 1080-wide screen gives 0.5; the rect's corner lies rect.x, rect.y from its pivot.
            float canvasX = (ThisRectT.position.x + ThisRectT.rect.x * canvas.scaleFactor) / Screen.width;
            float canvasY = (ThisRectT.position.y + ThisRectT.rect.y * canvas.scaleFactor) / Screen.height;
            float canvasW = (ThisRectT.rect.width * canvas.scaleFactor) / Screen.width;
            float canvasH = (ThisRectT.rect.height * canvas.scaleFactor) / Screen.height;
            Rect worldSpaceRect2d = new Rect(canvasX, canvasY, canvasW, canvasH);

            Cam.rect = worldSpaceRect2d;
            // Multiplies the orthographic size by the canvas scale factor.
            Cam.orthographicSize = canvas.scaleFactor * orthographicSize;

            // Renders by hand on every OnGUI call, which can happen several times per frame.
            Cam.Render();
        }
    }
}
