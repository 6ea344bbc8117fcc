// Stand-in for Unity's Camera (engine stand-in): always orthographic, looking along its forward axis;
// maps screen, viewport and world points; Camera.main is the enabled camera tagged MainCamera.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get {
				foreach (Camera c in allCameras) {
					if (c.CompareTag("MainCamera")) {
						return c;
					}
				}
				return null;
			}
		}

		// Enabled cameras on active objects, lowest depth first (the order they draw in).
		public static Camera[] allCameras
		{
			get {
				List<Camera> res = new List<Camera>();
				foreach (Component c in Engine.s_all) {
					Camera cam = c as Camera;
					if (cam != null && !cam.m_destroyed && cam.isActiveAndEnabled) {
						res.Add(cam);
					}
				}
				res.Sort((a, b) => a.depth.CompareTo(b.depth));
				return res.ToArray();
			}
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		public int pixelWidth { get { return (int)(rect.width * Screen.width); } }
		public int pixelHeight { get { return (int)(rect.height * Screen.height); } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		// z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float nx = (p.x - rect.x * Screen.width) / pixelWidth * 2f - 1f;
			float ny = (p.y - rect.y * Screen.height) / pixelHeight * 2f - 1f;
			Transform t = transform;
			return t.position + t.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (p - t.position);
			return new Vector3(rect.x * Screen.width + (l.x / (orthographicSize * aspect) + 1f) * 0.5f * pixelWidth,
				rect.y * Screen.height + (l.y / orthographicSize + 1f) * 0.5f * pixelHeight, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			return ScreenToWorldPoint(new Vector3((rect.x + p.x * rect.width) * Screen.width, (rect.y + p.y * rect.height) * Screen.height, p.z));
		}

		// The ray starts on the camera's plane and runs along its forward axis.
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.rotation * Vector3.forward);
		}
	}
}
