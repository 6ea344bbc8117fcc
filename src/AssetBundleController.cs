/*
 * Downloads, caches and serves Unity asset bundles for a fixed set of bundle IDs through one
 * persistent singleton. The table m_abInfoList gives each ID its URL, its cache version and the
 * path prefix of assets inside the bundle, and Awake builds a matching m_dataList that holds each
 * bundle's runtime state. Callers run the Download coroutine, poll IsDownloading,
 * GetDownloadProgress or GetDownloadResult, then pull assets in with Load or LoadAsync and fetch
 * them with GetLoadObject; Unload releases a bundle. Changing a URL or version through the setters
 * discards the old bundle, or defers that to the next Download call while one is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// シングルトンクラス
public class AssetBundleController : MonoBehaviour {
    /// <summary>
    /// Per-bundle configuration: the download URL, the version handed to the cache, and the prefix
    /// put in front of asset names when loading from the bundle. Because this is a struct,
    /// GetABInfoFromID returns copies, so the setters must write through the array element.
    /// </summary>
    private struct ABInfo {
        public AssetBundleID id;
        public string url;
        public int ver;
        public string resPath;
    }

    /// <summary>
    /// Runtime state for one bundle. result is 0 when idle or unloaded, 1 while Download runs, 2
    /// once ab holds a loaded bundle, and -1 after a failed download; every public query branches
    /// on these values.
    /// </summary>
    private class ABData {
        public AssetBundleID id;
        public WWW w3;
        public AssetBundle ab;
        public int result;
        /// <summary>
        /// Assets taken out of ab by Load or LoadAsync, keyed by the caller's short name rather
        /// than the full asset path.
        /// </summary>
        public Dictionary<string, UnityEngine.Object> loadObject;
        /// <summary>
        /// Set when the URL or version changes during a download; Download checks it on its next
        /// call and resets the entry first.
        /// </summary>
        public bool bookingDelete;

        public ABData() {
            this.id = AssetBundleID.None;
            this.w3 = null;
            this.ab = null;
            this.result = 0;
            this.loadObject = new Dictionary<string, UnityEngine.Object>();
            this.bookingDelete = false;
        }

        /// <summary>
        /// Returns the entry to its constructed state. Unload(false) frees the bundle without
        /// destroying assets already taken from it, and because bookingDelete is cleared here, any
        /// Delete also consumes a pending reset.
        /// </summary>
        public void Delete() {
            if (this.w3 != null) {
                this.w3.Dispose();
                this.w3 = null;
            }
            if (this.loadObject != null) {
                this.loadObject.Clear();
            }
            else {
                this.loadObject = new Dictionary<string, UnityEngine.Object>();
            }
            if (this.ab != null) {
                this.ab.Unload(false);
                this.ab = null;
            }

            this.result = 0;
            this.bookingDelete = false;
        }
    }

    /// <summary>
    /// Used twice in Download: as the limit for waiting on Caching.ready, and as the stall limit,
    /// counted in seconds of frame time without at least 1% progress.
    /// </summary>
    private const float TIMEOUT_SEC = 10.0f;
    public const float CACHED_TIMEOUT_SEC = 3.0f;

    //***********************************************************
    // ダウンロード先URL
    // 初期パス
    //***********************************************************
    private const string AB_URL_ROOT = "http://www.content.example/apps/AssetBundles";

    // instanceを格納する変数
    private static AssetBundleController m_instance;

    /***************
    * プロパティ
    ***************/
    public static AssetBundleController Instance {
        get { return AssetBundleController.m_instance; }
        protected set {
            AssetBundleController.m_instance = value;
        }
    }

    //**************************************************
    // データ格納先リスト
    //**************************************************
    private ABData[] m_dataList;

    /// <summary>
    /// One entry per bundle ID. Awake sizes m_dataList from this array, so adding an entry here is
    /// enough to give a new ID runtime state. Raising ver makes IsCached false for the old copy,
    /// and LoadFromCacheOrDownload then fetches the bundle again.
    /// </summary>
    private AssetBundleController.ABInfo[] m_abInfoList = 
        new AssetBundleController.ABInfo[]{
            //**************************************************
            // サンプル
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Sample01,
                url = AB_URL_ROOT + "/Android/sample",
                ver = 1,
                resPath = "Assets/AssetBundleData/sample/"
            },
            //**************************************************
            // ゲームパック_0_温泉
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Pack_0,
                url = AB_URL_ROOT + "/Android/pack_0",
                ver = 1,
                resPath = "Assets/AssetBundleData/pack_0/"
            },
            //**************************************************
            // ゲームパック_1_遊園地
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Pack_1,
                url = AB_URL_ROOT + "/Android/pack_1",
                ver = 1,
                resPath = "Assets/AssetBundleData/pack_1/"
            },
            //**************************************************
            // ゲームパック_2_海
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Pack_2,
                url = AB_URL_ROOT + "/Android/pack_2",
                ver = 1,
                resPath = "Assets/AssetBundleData/pack_2/"
            },
            //**************************************************
            // ゲームパック_3_山
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Pack_3,
                url = AB_URL_ROOT + "/Android/pack_3",
                ver = 1,
                resPath = "Assets/AssetBundleData/pack_3/"
            },
            //**************************************************
            // ゲームパック_4_クリスマス
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Pack_4,
                url = AB_URL_ROOT + "/Android/pack_4",
                ver = 1,
                resPath = "Assets/AssetBundleData/pack_4/"
            },
            //**************************************************
            // ゲームパック_5_駅
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Pack_5,
                url = AB_URL_ROOT + "/Android/pack_5",
                ver = 1,
                resPath = "Assets/AssetBundleData/pack_5/"
            },
            //**************************************************
            // ゲームパック_6_緑
            //--------------------------------------------------
            new ABInfo() {
                id = AssetBundleID.Pack_6,
                url = AB_URL_ROOT + "/Android/pack_6",
                ver = 1,
                resPath = "Assets/AssetBundleData/pack_6/"
            }
        };

    /// <summary>
    /// Replaces the URL of every entry with this ID. A different URL invalidates the current
    /// bundle. If a download is running (result 1), the reset is only booked, and that coroutine
    /// finishes with the url it already copied. Otherwise Delete runs at once. The lookup needs
    /// m_dataList, so Awake must have run first.
    /// </summary>
    public void SetDownloadURL(AssetBundleID id, string url) {
        for (int i = 0; i < this.m_abInfoList.Length; ++i) {
            if (this.m_abInfoList [i].id != id) {
                continue;
            }
            if (!this.m_abInfoList [i].url.Equals (url)) {
                int dataIndex = this.GetDataIndexFromID (id);
                if (dataIndex >= 0) {
                    if (this.m_dataList [dataIndex].result == 1) {
                        this.m_dataList [dataIndex].bookingDelete = true;
                    }
                    else {
                        this.m_dataList [dataIndex].Delete ();
                    }
                }
            }

            // The struct is written through the array index, because a changed copy would be lost.
            this.m_abInfoList [i].url = url;
        }
    }

    /// <summary>
    /// Same invalidation rule as SetDownloadURL, applied when the cache version changes. For
    /// example, moving Pack_0 from 1 to 2 while it is loaded deletes it at once, so the next
    /// Download asks the cache for version 2.
    /// </summary>
    public void SetDownloadVersion(AssetBundleID id, int ver) {
        for (int i = 0; i < this.m_abInfoList.Length; ++i) {
            if (this.m_abInfoList [i].id != id) {
                continue;
            }
            if (this.m_abInfoList [i].ver != ver) {
                int dataIndex = this.GetDataIndexFromID (id);
                if (dataIndex >= 0) {
                    if (this.m_dataList [dataIndex].result == 1) {
                        this.m_dataList [dataIndex].bookingDelete = true;
                    }
                    else {
                        this.m_dataList [dataIndex].Delete ();
                    }
                }
            }

            this.m_abInfoList [i].ver = ver;
        }
    }

    private AssetBundleController.ABInfo GetABInfoFromID(AssetBundleID id) {
        for (int i = 0; i < this.m_abInfoList.Length; i++) {
            if (this.m_abInfoList[i].id != id) {
                continue;
            }
            return this.m_abInfoList[i];
        }
        return new AssetBundleController.ABInfo() {
            id = AssetBundleID.None,
            url = String.Empty,
            ver = 0
        };
    }

    /// <summary>
    /// Index into m_dataList, or -1 for an ID with no entry. It reads m_dataList, so it needs Awake
    /// to have built the list.
    /// </summary>
    private int GetDataIndexFromID(AssetBundleID id) {
        for (int i = 0; i < this.m_dataList.Length; i++) {
            if (this.m_dataList[i].id != id) {
                continue;
            }
            return i;
        }
        return -1;
    }

    // Awake is called when the script instance is being loaded.
    void Awake() {
        // The first instance becomes the singleton and survives scene loads. Each entry of
        // m_dataList starts idle and takes the ID of the m_abInfoList entry at the same index.
        if (AssetBundleController.m_instance == null) {
            AssetBundleController.m_instance = this;
            DontDestroyOnLoad(this);
            this.m_dataList = new ABData[this.m_abInfoList.Length];
            for (int i = 0; i < this.m_abInfoList.Length; i++) {
                this.m_dataList[i] = new ABData();
                this.m_dataList[i].id = this.m_abInfoList[i].id;
            }
        }
        else {
            // もし複数存在した場合は新しく出現した方を破棄する
            Debug.LogWarning("Not Support Multi AssetBundleController");
            // Destroys the whole GameObject of the later copy, not just this component.
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Asks Unity's cache whether this ID's current URL and version are stored. Download uses this
    /// to decide whether a start without a network connection can still succeed.
    /// </summary>
    public bool IsCached(AssetBundleID id) {
        AssetBundleController.ABInfo info = GetABInfoFromID(id);
        if (info.id == AssetBundleID.None) {
            return false;
        }
        string   abUrl = info.url;
        int      abVer = info.ver;
        return Caching.IsVersionCached(abUrl, abVer);
    }

    /// <summary>
    /// True from the moment Download marks the entry until it records a final result.
    /// </summary>
    public bool IsDownloading(AssetBundleID id) {
        int dataIndex = GetDataIndexFromID(id);
        if (dataIndex < 0) {
            return false;
        }
        return this.m_dataList [dataIndex].result == 1;
    }

    /// <summary>
    /// Returns live WWW progress while downloading, 1 once loaded, and 0 for idle, failed or
    /// unknown IDs, so 0 alone does not tell a failure from a download that never started.
    /// </summary>
    public float GetDownloadProgress(AssetBundleID id) {
        int dataIndex = GetDataIndexFromID(id);
        if (dataIndex < 0) {
            return 0.0f;
        }
        if (this.m_dataList [dataIndex].result == 1 && this.m_dataList [dataIndex].w3 != null) {
            return this.m_dataList [dataIndex].w3.progress;
        }
        if (this.m_dataList [dataIndex].result == 2 && this.m_dataList [dataIndex].ab != null) {
            return 1.0f;
        }
        return 0.0f;
    }

    /// <summary>
    /// Collapses the state to 1 for loaded, -1 for failed and 0 for anything else. A download still
    /// running and one never started both give 0, so pair this with IsDownloading.
    /// </summary>
    public int GetDownloadResult(AssetBundleID id) {
        int dataIndex = GetDataIndexFromID(id);
        if (dataIndex < 0) {
            return 0;
        }
        if (this.m_dataList [dataIndex].result == 1 && this.m_dataList [dataIndex].w3 != null) {
            return 0;
        }
        if (this.m_dataList [dataIndex].result == 2 && this.m_dataList [dataIndex].ab != null) {
            return 1;
        }
        if (this.m_dataList [dataIndex].result == -1) {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// アセットバンドルのダウンロード
    /// </summary>
    public IEnumerator Download(AssetBundleID id) {
        // The work runs only when the entry is idle or failed (result 0 or -1). If the bundle is
        // already downloading or loaded, this coroutine ends at once without waiting, so a second
        // caller must poll the query methods. Run it through StartCoroutine.
        AssetBundleController.ABInfo info = GetABInfoFromID(id);
        if (info.id == AssetBundleID.None) {
            yield break;
        }
        string   url = info.url;
        int      version = info.ver;
        int dataIndex = GetDataIndexFromID(id);
        if (dataIndex < 0) {
            yield break;
        }

        // A reset booked by SetDownloadURL or SetDownloadVersion is applied here, before the state
        // check, dropping a bundle that was loaded from the old URL or version.
        if (this.m_dataList [dataIndex].bookingDelete) {
            this.m_dataList [dataIndex].Delete ();
        }

        if (this.m_dataList [dataIndex].result <= 0) {
            System.DateTime stime = System.DateTime.Now;

            // Clears any WWW or bundle left over from a failed attempt, then marks the entry as
            // downloading so overlapping calls skip this block.
            this.m_dataList [dataIndex].Delete ();
            this.m_dataList [dataIndex].result = 1;
            bool errorFlag = false;

            if (Caching.enabled) {
                // WWWを使用して情報取得(WWWをキャッシュ化 + ロード)
                {
                    float waitTime = 0;
                    // Caching.ready is polled every frame and counted against TIMEOUT_SEC. Giving
                    // up sets errorFlag, which leaves w3 null and ends with result -1.
                    while (!Caching.ready) {
                        if (waitTime >= TIMEOUT_SEC) {
                            errorFlag = true;
                            break;
                        }
                        yield return null;
                        waitTime += Time.deltaTime;
                    }
                    // Without a connection, the cached path can still succeed when this URL and
                    // version are already cached.
                    if (!NetworkController.isConnected) {
                        if (!IsCached(id)) {
                            errorFlag = true;
                        }
                    }
                    if (!errorFlag) {
                        // Because the version is passed, a cached copy with the same version is
                        // reused, and a changed version is downloaded again.
                        this.m_dataList [dataIndex].w3 = WWW.LoadFromCacheOrDownload (url, version);
                    }
                    else {
                        this.m_dataList [dataIndex].w3 = null;
                    }
                }
            }
            else {
                // Without caching, an offline start always fails.
                if (!NetworkController.isConnected) {
                    errorFlag = true;
                }
                if (!errorFlag) {
                    // Without caching, the bundle is fetched fresh each time and the version is
                    // not used.
                    this.m_dataList [dataIndex].w3 = new WWW (url);
                }
                else {
                    this.m_dataList [dataIndex].w3 = null;
                }
            }
            Debug.Log("DL(url):["+version+"] " + url);

            // Stall watchdog: time counts frame time since progress last rose by at least 0.01,
            // not the total time. For example, progress of 0.30, then 0.305, then 0.309 keeps the
            // clock running, while 0.31 resets it. After ten seconds without such a rise, w3 is
            // disposed and left null.
            float nowProgress = 0.0f;
            float oldProgress = 0.0f;
            float time = 0;
            while (this.m_dataList[dataIndex].w3 != null && !this.m_dataList[dataIndex].w3.isDone && 
                (errorFlag == false)) {
                if (time >= TIMEOUT_SEC) {
                    this.m_dataList [dataIndex].w3.Dispose ();
                    this.m_dataList [dataIndex].w3 = null;
                    break;
                }
                yield return null;
                time += Time.deltaTime;

                nowProgress = this.m_dataList[dataIndex].w3.progress;
                if (nowProgress >= oldProgress + 0.01f) {
                    oldProgress = nowProgress;
                    time = 0.0f;
                }
            }

            // errorFlag is recomputed from the outcome alone. Every earlier failure surfaces here
            // as a null w3.
            errorFlag = false;
            // A null w3 covers the cache-ready timeout, a missing connection and the stall
            // timeout.
            if (this.m_dataList[dataIndex].w3 == null) {
                Debug.Log ("AssetBundle error:null");
                this.m_dataList[dataIndex].result = -1;
                errorFlag = true;
            } else if (!string.IsNullOrEmpty(this.m_dataList[dataIndex].w3.error) || this.m_dataList[dataIndex].w3.assetBundle == null) {
                Debug.Log ("AssetBundle error:" + this.m_dataList [dataIndex].w3.error);
                this.m_dataList [dataIndex].w3.Dispose ();
                this.m_dataList [dataIndex].w3 = null;
                this.m_dataList [dataIndex].result = -1;
                errorFlag = true;
            } else {
                // AssetBundle として取り出し
                this.m_dataList [dataIndex].ab = this.m_dataList [dataIndex].w3.assetBundle;
                // The bundle is taken before w3 is disposed, and then stays in ab until Unload or
                // Delete.
                this.m_dataList [dataIndex].w3.Dispose ();
                this.m_dataList [dataIndex].w3 = null;

                this.m_dataList [dataIndex].result = 2;
            }

            // The elapsed wall-clock milliseconds, including the wait for the cache, are passed
            // with the final error flag to GAnalytics.LogDownloading.
            System.TimeSpan ts = System.DateTime.Now - stime;
            GAnalytics.LogDownloading(id, (long)ts.TotalMilliseconds, errorFlag);
        }

    }

    /// <summary>
    /// アセットバンドルのロード
    /// </summary>
    private void Load(AssetBundleID id, string name) {
        // Synchronous load, also used by LoadAsync without a Pro license. It works only on a
        // loaded bundle. The asset path is resPath plus name, so Pack_1 with "bg" reads
        // "Assets/AssetBundleData/pack_1/bg", and the result is cached under "bg".
        int dataIndex = GetDataIndexFromID(id);
        if (dataIndex < 0) {
            return;
        }
        if (this.m_dataList [dataIndex].result == 2 && this.m_dataList [dataIndex].ab != null) {
            if (string.IsNullOrEmpty(name)) {
                return;
            }
            AssetBundleController.ABInfo info = GetABInfoFromID(id);
            if (info.id != AssetBundleID.None) {
                UnityEngine.Object obj = this.m_dataList[dataIndex].ab.LoadAsset(info.resPath + name);
                // A missing asset only logs a warning and leaves any object cached earlier under
                // this name in place.
                if (obj == null) {
                    Debug.LogWarning("[Load]Non Object [" + info.resPath + name + "]");
                    return;
                }
                // Loading a name again replaces the cached object instead of failing on a
                // duplicate key.
                if (this.m_dataList[dataIndex].loadObject.ContainsKey(name)) {
                    this.m_dataList[dataIndex].loadObject[name] = obj;
                }
                else {
                    this.m_dataList[dataIndex].loadObject.Add(name, obj);
                }
            }
        }
    }

    /// <summary>
    /// アセットバンドルのロード(非同期)
    /// </summary>
    public IEnumerator LoadAsync(AssetBundleID id, string name) {
        // With a Pro license the asset loads asynchronously. Otherwise the synchronous Load runs
        // and one frame is yielded, so callers get a coroutine either way.
        if (Application.HasProLicense()) {
            // Pro
            int dataIndex = GetDataIndexFromID(id);
            if (dataIndex < 0) {
                yield break;
            }
            if (string.IsNullOrEmpty(name)) {
                yield break;
            }
            if (this.m_dataList[dataIndex].result == 2 && this.m_dataList[dataIndex].ab != null) {
                AssetBundleController.ABInfo info = GetABInfoFromID(id);
                if (info.id == AssetBundleID.None) {
                    yield break;
                }
                AssetBundleRequest abr = this.m_dataList[dataIndex].ab.LoadAssetAsync(info.resPath + name);
                // Polls each frame until the request completes. Each following yield return null
                // adds one more frame before the next step.
                while (!abr.isDone) {
                    yield return null;
                }
                yield return null;
                // Handled as in Load: a warning is logged and nothing is cached.
                if (abr.asset == null) {
                    Debug.LogWarning("[Load]Non Object [" + info.resPath + name + "]");
                    yield break;
                }
                yield return null;
                if (this.m_dataList[dataIndex].loadObject.ContainsKey(name)) {
                    this.m_dataList[dataIndex].loadObject[name] = abr.asset;
                }
                else {
                    this.m_dataList[dataIndex].loadObject.Add(name, abr.asset);
                }
                yield return null;
            }
        }
        else {
            this.Load(id, name);
            yield return null;
        }
    }

    /// <summary>
    /// Load済みのObjectを取得する
    /// </summary>
    public UnityEngine.Object GetLoadObject(AssetBundleID id, string name) {
        int dataIndex = GetDataIndexFromID(id);
        if (dataIndex < 0) {
            return null;
        }
        // An empty name returns the bundle's mainAsset. Otherwise only objects already cached by
        // Load or LoadAsync are returned, so a name that was never loaded gives null even if the
        // bundle contains it.
        if (this.m_dataList [dataIndex].result == 2 && this.m_dataList [dataIndex].ab != null) {
            if (string.IsNullOrEmpty(name)) {
                return this.m_dataList [dataIndex].ab.mainAsset;
            }
            UnityEngine.Object obj;
            bool find = this.m_dataList [dataIndex].loadObject.TryGetValue (name, out obj);
            if (find) {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// アンロード
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void Unload(AssetBundleID id) {
        int dataIndex = GetDataIndexFromID(id);
        if (dataIndex < 0) {
            return;
        }
        // Acts only on a loaded bundle; during a download or after a failure it does nothing.
        // Resetting result to 0 lets the next Download run again, served from the cache when
        // caching is on and the version matches.
        if (this.m_dataList [dataIndex].result == 2 && this.m_dataList [dataIndex].ab != null) {
            if (this.m_dataList [dataIndex].loadObject != null) {
                this.m_dataList [dataIndex].loadObject.Clear ();
            }
            this.m_dataList [dataIndex].ab.Unload (false);
            this.m_dataList [dataIndex].result = 0;
            this.m_dataList [dataIndex].ab = null;
        }
    }

    /// <summary>
    /// Downloads the bundle for a game pack. It looks up the pack's bundle ID through
    /// GlobalGameData, logs whether it is cached, runs Download to completion through
    /// StartCoroutine, and logs the GetDownloadResult code.
    /// </summary>
    private IEnumerator updateDL(GamePackType type) {
        GamePackData gpd = GlobalGameData.Instance.GetGamePackData(type);

        bool cached = AssetBundleController.Instance.IsCached(gpd.abID);
        Debug.Log ("DL(S) [" + gpd.abID + "] Cached:" + cached);

        yield return StartCoroutine(AssetBundleController.Instance.Download(gpd.abID));

        int result = AssetBundleController.Instance.GetDownloadResult(gpd.abID);
        Debug.Log ("DL(E) [" + gpd.abID + "] Result:" + result);

        yield return null;
    }
}
