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

	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute() { height = 8f; }
		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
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
		public AddComponentMenu(string menuName, int order) { }
	}

	// AddComponent adds the required components first.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}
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
