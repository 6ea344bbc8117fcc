// Stand-in for Unity's script attributes, SendMessageOptions, UnityEvent, SceneManager and the
// UnityEngine.UI namespace (engine stand-in).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	// Inspector decorations: nothing here reads them.
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// AddComponent (and the loader) adds the required component first.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.Events
{
	// Persistent calls set in the data: a public parameterless method on any component of the target.
	[Serializable]
	public class UnityEvent
	{
		[Serializable]
		internal class Call
		{
			public GameObject target;
			public string method;
		}

		[SerializeField] internal List<Call> calls = new List<Call>();

		public void Invoke()
		{
			foreach (Call call in calls.ToArray()) {
				if (call.target == null) {
					continue;
				}
				foreach (Component c in call.target.m_components.ToArray()) {
					MethodInfo m = c.GetType().GetMethod(call.method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
					if (m != null) {
						m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
						break;
					}
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Inside a frame the load happens at the end of it, as Unity's.
		public static void LoadScene(string sceneName)
		{
			if (Engine.s_inFrame) {
				Engine.s_sceneToLoad = sceneName;
			} else {
				Loader.LoadScene(sceneName);
			}
		}
	}
}

namespace UnityEngine.UI
{
	// The project imports this namespace but uses none of its types; a namespace needs a type to exist.
	internal static class NamespaceAnchor
	{
	}
}
