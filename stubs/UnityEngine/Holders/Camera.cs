// Stand-in for UnityEngine.Camera (Unity engine): a holder for the camera settings the game sets and reads, with the
// projection maths done for real (a pinhole camera at the transform's position and rotation, vertical fieldOfView,
// aspect = the camera's pixel rect on a Screen.width x Screen.height screen). Render() draws nothing.
// Camera.main: the first enabled camera in the scene whose GameObject is tagged "MainCamera", else the first enabled one.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;
		[SerializeField] private int m_CullingMask = -1;
		[SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] private float m_Depth;
		[SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (!camera.isActiveAndEnabled)
						continue;
					if (camera.gameObject.tag == "MainCamera")
						return camera;
					if (first == null)
						first = camera;
				}
				return first;
			}
		}

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		/// <summary>The old name of fieldOfView.</summary>
		public float fov
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}

		public CameraClearFlags clearFlags
		{
			get { return m_ClearFlags; }
			set { m_ClearFlags = value; }
		}

		public float depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}

		public Color backgroundColor
		{
			get { return m_BackgroundColor; }
			set { m_BackgroundColor = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		/// <summary>The part of the screen the camera draws to, in 0..1 screen fractions.</summary>
		public Rect rect
		{
			get { return m_Rect; }
			set { m_Rect = value; }
		}

		/// <summary>Width over height of the camera's pixel rect.</summary>
		public float aspect
		{
			get
			{
				float h = Screen.height * m_Rect.height;
				return h == 0f ? 1f : Screen.width * m_Rect.width / h;
			}
		}

		public void Render()
		{
		}

		/// <summary>x, y in 0..1 over the camera's rect (0,0 bottom left); z = distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeightAt(local.z);
			float halfWidth = halfHeight * aspect;
			float x = halfWidth == 0f ? 0f : local.x / halfWidth;
			float y = halfHeight == 0f ? 0f : local.y / halfHeight;
			return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeightAt(position.z);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// Half the height of the view at distance z in front of the camera.
		private float HalfHeightAt(float z)
		{
			if (m_Orthographic)
				return m_OrthographicSize;
			return z * (float)Math.Tan(m_FieldOfView * 0.5 * Math.PI / 180.0);
		}
	}
}
