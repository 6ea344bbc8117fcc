/*
 * Replaces each material's shader with whatever Shader.Find returns for the same shader name, and
 * caches lookups by name in a static dictionary. SetupShader(GameObject) waits for the end of the
 * frame, then walks the transform tree recursively, giving each Renderer new material copies. Only
 * the first instance is kept as a persistent singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShaderController : MonoBehaviour
{
	#region static
	private static ShaderController m_instance = null;

	private static Dictionary<string, Shader> m_shaderList = new Dictionary<string, Shader>();

	public static ShaderController Instance
	{
		get { return m_instance; }
		protected set { m_instance = value; }
	}

	private static Shader FindShader(string name)
	{
		// A cached name returns its stored result, even a null from a failed Shader.Find, so each
		// name is looked up only once.
		if (m_shaderList.ContainsKey(name) == true) {
			return (m_shaderList[name]);
		}

		Shader sha = Shader.Find(name);
		if (m_shaderList.ContainsKey(name) == true) {
			m_shaderList[name] = sha;
		} else {
			m_shaderList.Add(name, sha);
		}

		return sha;
	}
	#endregion

	///////////

	public void SetupShader(GameObject go)
	{
		StartCoroutine(UpdateShader(go));
	}

	private IEnumerator UpdateShader(GameObject go)
	{
		// The tree walk runs at the end of the current frame, not at the time of the call.
		yield return new WaitForEndOfFrame();
		SetupShader(go.transform);
	}

	public void SetupShader(Transform tf)
	{
		SetShader(tf.gameObject);
		
		for (int i=0; i<tf.childCount; ++i) {
			Transform child = tf.GetChild(i);
			SetupShader(child);
		}
	}

	private void SetShader(GameObject go)
	{
		Renderer ren = go.GetComponent<Renderer>();
		if (ren == null) {
			return;
		}

		// Copies the primary material so this renderer gets its own instance under the original
		// name.
		Material m = new Material(ren.material);
		m.name = ren.material.name;
		m.shader = FindShader(ren.material.shader.name);
		ren.material = m;

		// Renderer.materials returns per-renderer instances, and the shader of each one is
		// resolved again.
		Material[] mats = new Material[ren.materials.Length];
		for (int i=0; i<ren.materials.Length; ++i) {
			mats[i] = ren.materials[i];
			mats[i].shader = FindShader(ren.materials[i].shader.name);
		}
		ren.materials = mats;

	}

	public static Material Setup(Material original)
	{
		// Changes the given material in place and returns the same object.
		original.shader = FindShader(original.shader.name);
		return original;
	}

	private void Awake()
	{
		if (m_instance == null) {
			m_instance = this;
			DontDestroyOnLoad(this);
		} else {
			Debug.LogWarning ("Not Support Multi ShaderController");
			Destroy(gameObject);
		}
	}
}
