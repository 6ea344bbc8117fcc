/*
 * Loads one game pack item's action scene from an asset bundle and keeps track of what it spawns.
 * LoadGameAction drives the sequence. Init resets earlier state and resolves the pack data,
 * OnDownLoad fetches the bundle while feeding both fade progress bars, and OnLoad and OnSetup then
 * load and instantiate the sound prefab before the action prefab. Each instance goes into
 * m_DeleteList, so a later Clear or Init destroys it and can unload the bundle. Init must run
 * before the other members, since they read m_gpd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionController : MonoBehaviour
{
    /// <summary>
    /// Set only by OnSetup. It is null until a load succeeds and becomes null again after Clear.
    /// </summary>
    private ActionGameCore                  m_actionRoot    = null;
    private GamePackType                    m_packType      = GamePackType.None;
	private int				  				m_itemIndex		= 0;
    private GamePackData                    m_gpd           = null;
    /// <summary>
    /// True only when the last download reported a positive result and the bundle then appeared in
    /// the cache.
    /// </summary>
    private bool                            m_downloadResult= false;
	private List<GameObject>				m_DeleteList    = new List<GameObject>();

    public   ActionGameCore                 actionRoot  { get { return m_actionRoot; } }

    public   GamePackType                   gamePackType{ get {return m_packType;} }
    public   int                            itemIndex   { get {return m_itemIndex;} }

    public void Init(GamePackType type, int item)
	{
		// Clear runs first so that the objects and bundle of a previous pack are released before
		// the new type and index replace them.
		Clear ();
        m_packType  = type;
        m_itemIndex = item;
        m_gpd = GlobalGameData.Instance.GetGamePackData(m_packType);
	}

    public void Clear()
	{
        Clear(true);
    }
    public void Clear(bool abUnload)
    {
        m_actionRoot = null;
        // Cleanup needs pack data with a real bundle ID. Without it, only the fields below are
        // reset.
        if ((m_packType != GamePackType.None) && (m_gpd != null) && (m_gpd.abID != AssetBundleID.None)) {
            ClearDeleteList();
            if (abUnload) {
                AssetBundleController.Instance.Unload(m_gpd.abID);
            }
        }
        m_packType = GamePackType.None;
        m_itemIndex = 0;
        m_gpd = null;
        m_downloadResult= false;
    }

    public bool IsQuickDownLoad()
    {
        // Reads m_gpd without a null check, so Init must already have found pack data.
        return AssetBundleController.Instance.IsCached(m_gpd.abID);
    }

    private IEnumerator OnDownLoad()
    {
        m_downloadResult = false;
        bool cached = AssetBundleController.Instance.IsCached(m_gpd.abID);
        Debug.Log("DL(S) [" + m_gpd.abID + "] Cached:" + cached);
        StartCoroutine(AssetBundleController.Instance.Download(m_gpd.abID));
        while (AssetBundleController.Instance.IsDownloading(m_gpd.abID)) {
            float progress = AssetBundleController.Instance.GetDownloadProgress(m_gpd.abID);
            Fade.Instance.progressValue = progress;
            TransactionFade.Instance.progressValue = progress;
            yield return null;
        }
        int result = AssetBundleController.Instance.GetDownloadResult(m_gpd.abID);
        Debug.Log("DL(E) [" + m_gpd.abID + "] Result:" + result);
        // A positive result counts as success. The cache is then polled every 0.5 s for up to 3 s:
        // time goes 0, 0.5 and so on up to 3.0, so the loop stops after six waits and
        // m_downloadResult keeps whatever the last check returned.
        if (result > 0) {
            float progress = 1.0f;
            Fade.Instance.progressValue = progress;
            TransactionFade.Instance.progressValue = progress;
            cached = AssetBundleController.Instance.IsCached(m_gpd.abID);
            float time=0f;
            while (!cached) {
                if (time>=3f) {
                    break;
                }
                yield return new WaitForSeconds(0.5f);
                cached = AssetBundleController.Instance.IsCached(m_gpd.abID);
                time += 0.5f;
            }
            m_downloadResult= cached;
            Debug.Log("DL(E) [" + m_gpd.abID + "] Cached:" + cached);
        }
        // Three extra frames pass before the caller continues.
        yield return null;
        yield return null;
        yield return null;
    }

    private bool IsDownLoad() {
        return m_downloadResult;
    }

    private IEnumerator OnLoad() {
        // Each load is awaited, so the sound prefab finishes loading before the action prefab
        // starts.
        yield return StartCoroutine(AssetBundleController.Instance.LoadAsync(m_gpd.abID, m_gpd.item[m_itemIndex].pathGamePrefabSound));
        yield return StartCoroutine(AssetBundleController.Instance.LoadAsync(m_gpd.abID, m_gpd.item[m_itemIndex].pathGamePrefabAction));
    }

    private IEnumerator OnSetup() {
        yield return null;
        GameObject   GoSnd = InstantiateObject(m_gpd.abID, m_gpd.item[m_itemIndex].pathGamePrefabSound);
        SoundData    sd    = GoSnd.GetComponent<SoundData>();
        sd.SettingSoundData(eSoundPart.Part_1);

        yield return null;

        GameObject   go    = InstantiateObject(m_gpd.abID, m_gpd.item[m_itemIndex].pathGamePrefabAction);
        ShaderController.Instance.SetupShader(go);
        m_actionRoot   = go.GetComponent<ActionGameCore>();
        // The bundle is unloaded only once both objects have been instantiated from it.
        AssetBundleController.Instance.Unload(m_gpd.abID);
    }

    public IEnumerator LoadGameAction(GamePackType type, int item, bool stopSound)
    {
        Init(type, item);
        
        bool quick = false;
        // A bundle that is already in the cache counts as quick and needs no full-screen progress
        // fade.
        if (IsQuickDownLoad()) {
            quick = true;
        }

        // Not cached means a fade-out with a progress bar. Cached with showLoading means a
        // fade-out with no bar. Cached without showLoading means no TransactionFade at all. The
        // fade-in after loading follows the same three cases.
        if (!quick) {
            yield return StartCoroutine(TransactionFade.Instance.startFadeOut());
            TransactionFade.Instance.progressEnable = true;
            TransactionFade.Instance.progressValue = 0f;
        }
        else if (m_gpd.item[m_itemIndex].showLoading) {
            yield return StartCoroutine(TransactionFade.Instance.startFadeOut());
            TransactionFade.Instance.progressEnable = false;
            TransactionFade.Instance.progressValue = 0f;
        }
        Fade.Instance.progressEnable = true;
        Fade.Instance.progressValue = 0f;

        yield return StartCoroutine(OnDownLoad());

        // Sounds stop after the download and before the new sound data is set up, each over 0.05.
        if (stopSound) {
            SoundControl.Instance.Stop(eSoundType.BGM,   eSoundPart.Part_0, 0.05f);
            SoundControl.Instance.Stop(eSoundType.BGM,   eSoundPart.Part_1, 0.05f);
            SoundControl.Instance.Stop(eSoundType.SE,    eSoundPart.Part_1, 0.05f);
            SoundControl.Instance.Stop(eSoundType.VOICE, eSoundPart.Part_1, 0.05f);
        }
        if (IsDownLoad()) {
            yield return StartCoroutine(OnLoad());
            yield return StartCoroutine(OnSetup());
            // The action root is left inactive so the caller decides when to show it. If the
            // download failed, nothing is loaded and actionRoot stays null.
            if (actionRoot != null) {
                actionRoot.gameObject.SetActive(false);
            }
        }

        Fade.Instance.progressEnable = false;
        if (!quick) {
            TransactionFade.Instance.progressEnable = false;
            yield return StartCoroutine(TransactionFade.Instance.startFadeIn());
        }
        else if (m_gpd.item[m_itemIndex].showLoading) {
            TransactionFade.Instance.progressEnable = false;
            yield return StartCoroutine(TransactionFade.Instance.startFadeIn());
        }
    }

    private GameObject InstantiateObject(AssetBundleID id, string name) {
        // Each instance is parented under this controller's object and registered so that Clear
        // destroys it.
        GameObject go = Utility.InstantiateObject(
            this.gameObject,
            AssetBundleController.Instance.GetLoadObject(id, name), true, true);
        SetDeleteList(go);
        return go;
    }

	// 単使用の必要なオブジェクト削除するとき呼び出す
    private void ClearDeleteList() {
        // Walks from the end of the list. Entries already destroyed compare equal to null under
        // Unity and are skipped.
        for (int i = m_DeleteList.Count - 1; i >= 0; i--) {
            if (m_DeleteList[i] == null) continue;
            GameObject.Destroy (m_DeleteList[i]);
            m_DeleteList[i] = null;
        }
        m_DeleteList.Clear();
    }

	// 単使用の必要なオブジェクトのデリートリストに積む
    private void SetDeleteList(GameObject go) {
        m_DeleteList.Add(go);
    }

}
