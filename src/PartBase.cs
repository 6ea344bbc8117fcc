/*
 * Base component for one screen "part" that loads its assets through Resources, keeps track of
 * what it loaded and created, and tears all of it down again. A subclass supplies OnLoad, OnSetup
 * and OnDelete: SetupPart runs OnLoad to completion, waits a frame, then calls OnSetup. DeletePart
 * runs OnDelete, destroys every tracked instance, drops the loaded assets and finally destroys the
 * part's own GameObject. Assets from the plain loaders are kept in load order and picked by index
 * when instantiating. The "_UnRegistered" loaders keep theirs by language-mapped name. Every
 * object made through the InstantiateObject helpers is recorded so DeletePart can destroy it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class PartBase : MonoBehaviour
{
	/// <summary>
	/// Replaced by a copy in CopyPartParam, so the controller can clear its own dictionary after
	/// the handover without emptying this one.
	/// </summary>
	private Dictionary<string, object> m_partParam = new Dictionary<string, object>();

	/// <summary>
	/// Filled in load order and read by index in InstantiateObject, so index 0 is the first
	/// successful load; failed loads are not added, which shifts the indices of later assets.
	/// </summary>
	protected List<Object> m_LoadObjects = new List<Object>();
	/// <summary>
	/// Entries are set to null rather than removed when destroyed one by one, so the list may hold
	/// nulls that the teardown skips.
	/// </summary>
	protected List<GameObject> m_LateDelete = new List<GameObject>();
	/// <summary>
	/// A second load under the same mapped name replaces the stored asset instead of adding a new
	/// entry.
	/// </summary>
	protected Dictionary<string, Object> m_UnRegisteredObjects = new Dictionary<string, Object>();

	private bool m_setupFlag;

	private static PartBase m_Instance;
	public static PartBase Instance { get { return m_Instance; } }

	void Awake()
	{
		// Each Awake overwrites the static, so Instance refers to the PartBase that awoke last.
		m_Instance = this;
	}

	public bool IsSetup() { return m_setupFlag; }

	//their params are owned from PartControl
	public void CopyPartParam(Dictionary<string, object> param)
	{
		m_partParam = new Dictionary<string, object>(param);
	}

	protected object GetPartParam(string key)
	{
		// The dictionary indexer throws KeyNotFoundException for a missing key, so callers check
		// IsPartParamKey first.
		return m_partParam[key];
	}

	protected bool IsPartParamKey(string key)
	{
		return m_partParam.ContainsKey(key);
	}

	//function for own this class
	public IEnumerator SetupPart()
	{
		// Cleared while loading so IsSetup reports false until OnSetup has finished.
		m_setupFlag = false;
		yield return StartCoroutine(OnLoad());

		// One frame passes between the end of OnLoad and OnSetup.
		yield return null;

		OnSetup();

		m_setupFlag = true;
	}
	public void DeletePart()
	{
		// Cleared first so IsSetup is already false while OnDelete runs.
		m_setupFlag = false;
		OnDelete();
		// Instances are destroyed before the asset lists are cleared and unused assets are
		// unloaded, so assets they used can count as unused.
		ClearDeleteObject();
		ClearLoadObject();

		Destroy(this.gameObject);
	}

	//virtual or abstract
	public abstract IEnumerator OnLoad();
	public abstract void OnSetup();
	public abstract void OnDelete();

	private void ClearDeleteObject()
	{
		// Walks from the end and skips null slots, which were already destroyed singly; the list
		// is emptied afterwards.
		for (int index = m_LateDelete.Count - 1; index >= 0; index--) {
			if (m_LateDelete[index] == null) {
				continue;
			}
			Destroy(m_LateDelete[index]);
		}
		m_LateDelete.Clear();
	}
	protected void ClearDeleteObject(GameObject obj)
	{
		for (int index = 0; index < m_LateDelete.Count; index++) {
			if (m_LateDelete[index] == null) {
				continue;
			}
			// Compares by instance ID and stops after the first match, so only one slot is cleared
			// even if the object was added twice.
			if (m_LateDelete[index].GetInstanceID() != obj.GetInstanceID()) {
				continue;
			}
			// The slot becomes null instead of being removed, and DestroyImmediate destroys the
			// object now rather than at the end of the frame.
			m_LateDelete[index] = null;
			DestroyImmediate(obj);
			obj = null;
			return;
		}
	}

	protected void ClearLoadObject()
	{
		for (int index = m_LoadObjects.Count - 1; index >= 0; index--) {
		}
		m_LoadObjects.Clear();
		m_UnRegisteredObjects.Clear();

		Resources.UnloadUnusedAssets();
	}

	protected void LoadObject(string name, System.Type type)
	{
		// The returned asset is dropped here; callers reach it later through m_LoadObjects by
		// index.
		LoadObjectDetail(name, type);

		Resources.UnloadUnusedAssets();
	}

	protected Object LoadObjectDetail(string name, System.Type type)
	{
		name = ChgObjectNameLanguage(name);

		Object obj = Resources.Load(name, type);

		if (obj == null) {
			Debug.LogWarning("[Load]Non Object [" + name + "]");
			return null;
		}
		else {
			m_LoadObjects.Add(obj);
		}

		return obj;
	}

	protected IEnumerator LoadObjectAsync(string name, System.Type type)
	{
		yield return StartCoroutine(LoadObjectAsyncDetail(name, type));

		Resources.UnloadUnusedAssets();

		yield return null;
	}
	protected IEnumerator LoadObjectAsyncDetail(string name, System.Type type)
	{
		name = ChgObjectNameLanguage(name);

		// Loads asynchronously only when Application.HasProLicense is true; otherwise it falls
		// back to the synchronous loader and waits one frame.
		if (Application.HasProLicense()) {
			ResourceRequest resreq = Resources.LoadAsync(name, type);
			// Polls the request once per frame until Unity reports it done.
			while (!resreq.isDone) {
				yield return null;
			}
			if (resreq.asset == null) {
				Debug.LogWarning("[Load]Non Object [" + name + "]");
				yield break;
			}
			else {
				m_LoadObjects.Add(resreq.asset);
			}
		}
		else {
			// The name is mapped again inside LoadObjectDetail, which gives the same result: a
			// mapped name holds "_EN_" or unchanged "_JP_", so a second pass changes nothing.
			LoadObjectDetail(name, type);
			yield return null;
		}
	}

	/// <summary>
	/// The key is the language-mapped name, as the loaders store it. A missing key gives null.
	/// </summary>
	protected Object GetLoadObject_UnRegistered(string name)
	{
		name = ChgObjectNameLanguage(name);
		Object tmp = null;
		if (m_UnRegisteredObjects.TryGetValue(name, out tmp)) {
			return tmp;
		}
		return null;
	}

	protected Object LoadObject_UnRegistered(string name, System.Type type)
	{
		name = ChgObjectNameLanguage(name);

		Object obj = Resources.Load(name, type);

		if (obj == null) {
			Debug.LogWarning("[Load]Non Object [" + name + "]");
			return null;
		}
		else {
			//早めに削除できるようにリストに保存しておこう
			if (m_UnRegisteredObjects.ContainsKey(name)) {
				// Overwrites the earlier asset for this name so the dictionary keeps one entry per
				// name.
				m_UnRegisteredObjects[name] = obj;
			}
			else {
				m_UnRegisteredObjects.Add(name, obj);
			}
		}
		return obj;
	}

	protected IEnumerator LoadObjectAsync_UnRegistered(string name, System.Type type)
	{
		name = ChgObjectNameLanguage(name);

		if (Application.HasProLicense()) {
			ResourceRequest resreq = Resources.LoadAsync(name, type);
			while (!resreq.isDone) {
				yield return null;
			}
			if (resreq.asset == null) {
				Debug.LogWarning("[Load]Non Object [" + name + "]");
				yield break;
			}
			else {
				//早めに削除できるようにリストに保存しておこう
				if (m_UnRegisteredObjects.ContainsKey(name)) {
					m_UnRegisteredObjects[name] = resreq.asset;
				}
				else {
					m_UnRegisteredObjects.Add(name, resreq.asset);
				}
			}
		}
		else {
			LoadObject_UnRegistered(name, type);
			yield return null;
		}
	}

	/// <summary>
	/// In Japanese mode the name comes back unchanged; otherwise every "_JP_" becomes "_EN_", e.g.
	/// "Tex_JP_Logo" gives "Tex_EN_Logo". Names without "_JP_" pass through as they are.
	/// MessageResource.Instance must already exist.
	/// </summary>
	public static string ChgObjectNameLanguage(string name)
	{
		string newName = name;
		if (MessageResource.Instance.isJpanese) {
			newName = name.Replace("_JP_", "_JP_");
		}
		else {
			newName = name.Replace("_JP_", "_EN_");
		}
		return newName;
	}

	protected GameObject InstantiateObject(int index)
	{
		// The index must lie within m_LoadObjects, or List throws ArgumentOutOfRangeException;
		// both Utility flags are passed as true.
		GameObject obj = Utility.InstantiateObject(this.gameObject, m_LoadObjects[index], true, true);
		m_LateDelete.Add(obj);
		return obj;
	}

	protected GameObject InstantiateObjectDetail(int index, bool autoParent, bool autoUICallback)
	{
		GameObject obj = Utility.InstantiateObject(this.gameObject, m_LoadObjects[index], autoParent, autoUICallback);
		m_LateDelete.Add(obj);
		return obj;
	}

	protected GameObject InstantiateObject(Object original)
	{
		GameObject obj = Utility.InstantiateObject(this.gameObject, original, true, true);
		m_LateDelete.Add(obj);
		return obj;
	}

	protected GameObject InstantiateObjectDetail(Object original, bool autoParent, bool autoUICallback)
	{
		GameObject obj = Utility.InstantiateObject(this.gameObject, original, autoParent, autoUICallback);
		m_LateDelete.Add(obj);
		return obj;
	}
}
