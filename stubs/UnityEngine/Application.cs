// Stand-in for the Unity engine (not rebuilt): Application, Screen, Debug, Gizmos, attributes, Camera, and WWW requests handed in process to a server the host registers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English }

	public static class Application
	{
		/// <summary>
		/// Settable here, with a default under the temp folder; in Unity this property is
		/// read-only.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "littleFootball");
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 480 pixels and 160 dpi here; Unity reports the real screen.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
		public static float dpi { get { return 160; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	// A plain perspective camera: viewport (0.5, 0.5) lies on the forward axis, z is the distance along it.
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}

		float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }
		/// <summary>
		/// The vertical field of view is fixed at 60 degrees here; Unity's Camera has a settable
		/// fieldOfView.
		/// </summary>
		float halfHeight(float z) { return (float)Math.Tan(60 * Mathf.Deg2Rad / 2) * z; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = halfHeight(p.z);
			return new Vector3(0.5f + p.x / (2 * h * aspect), 0.5f + p.y / (2 * h), p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = halfHeight(position.z);
			var p = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	public class WWWForm
	{
		public Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, long value) { fields[fieldName] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
	}

	// Done at once: the request goes to WWW.server in process (no network).
	public class WWW
	{
		public static Func<string, Dictionary<string, string>, string> server;

		public string text { get; private set; }
		public string error { get; private set; }

		/// <summary>
		/// Completes within the constructor, unlike Unity's WWW, which downloads in the background
		/// and is polled or yielded on.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) { error = "offline"; return; }
			try { text = server(url, form.fields); }
			catch (Exception e) { error = e.Message; }
		}
	}
}
