// Stand-in for UnityEngine.Camera: a perspective camera that holds its settings and renders
// nothing; its matrices and its point conversions (world and viewport points, rays) are
// computed for real from its transform, field of view, aspect and clip planes (see README,
// stubs/UnityEngine).
namespace UnityEngine
{
	public sealed partial class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		float m_aspect = -1f;

		// The enabled camera tagged "MainCamera" on an active GameObject.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// The screen's (or target texture's) width over height unless set; ResetAspect goes back to it.
		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
			set { m_aspect = value; }
		}

		public void ResetAspect() { m_aspect = -1f; }

		public void Render() { }
		public void RenderWithShader(Shader shader, string replacementTag) { }

		// Camera space looks down -z, as in Unity (and OpenGL).
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				float f = 1f / TanHalfFov, n = nearClipPlane, fa = farClipPlane;
				return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = -(fa + n) / (fa - n), m23 = -2f * fa * n / (fa - n), m32 = -1f };
			}
		}

		float TanHalfFov { get { return (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0); } }

		// z of a viewport point is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = p.z * TanHalfFov;
			return new Vector3(0.5f + 0.5f * p.x / (h * aspect), 0.5f + 0.5f * p.y / h, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = position.z * TanHalfFov;
			Vector3 p = new Vector3((2f * position.x - 1f) * h * aspect, (2f * position.y - 1f) * h, position.z);
			return transform.position + transform.rotation * p;
		}

		// The ray starts on the near plane and goes out from the camera through the point.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, origin - transform.position);
		}
	}
}
