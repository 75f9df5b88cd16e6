// Stand-in for UnityEngine.Camera (Unity engine): keeps its settings and projects points from its transform, fov and Screen size; draws nothing.
using System.Linq;
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray();

		float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
		float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
		public Rect pixelRect => new Rect(rect.x * TargetW, rect.y * TargetH, rect.width * TargetW, rect.height * TargetH);
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

		/// <summary>
		/// Render draws nothing in this stub, unlike Unity, which renders the camera's view into
		/// targetTexture or onto the screen.
		/// </summary>
		public void Render() { }

		float HalfHeight(float dist) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * dist;
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
	}
}
