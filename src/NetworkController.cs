/*
 * Keeps one persistent instance that looks up page URLs, refreshes game-pack metadata and runs the
 * purchase, restore and download flows. At start, UpdateJsonData picks between the bundled
 * Resources copy and the saved copy of the pack list, and pushes each pack's download URL, version
 * and pricing into GlobalGameData and AssetBundleController. When the network is reachable, it
 * then fetches the remote list, saves it, and applies it again if it is newer. The static URL
 * table is shared by all callers. UpdateCharge and UpdateRestore wait on ShopScript's
 * shopWaitFlag, log each Success charge state to analytics and mark it SendGA.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class NetworkController : MonoBehaviour
{
	/// <summary>
	/// Seconds a WWW request may run before the polling loops dispose of it and give up; elapsed
	/// time is summed from Time.deltaTime once per frame.
	/// </summary>
	private const float TIMEOUT_SEC = 20.0f;

	#region static
	/// <summary>
	/// URL table read through GetUrl; OshiraseNew starts as an empty string and is overwritten at
	/// runtime by UpdateOshiraseInfo or UpdateOshiraseURL.
	/// </summary>
	private static Dictionary<UrlType, string> m_urlList = new Dictionary<UrlType, string>()
	{
		{UrlType.OtherApp,         "http://www.publisher.example/sp/appli_info/android.html"},
		{UrlType.Contact,          "http://www.publisher.example/apps/korenaani/otoiawase/otoiawase.html"},
		{UrlType.OshiraseList,     "http://www.publisher.example/apps/korenaani/oshirase/oshiraselist.html"},
		{UrlType.OshiraseNew,      string.Empty},
		{UrlType.OshiraseTop,      "http://www.publisher.example/apps/korenaani/oshirase/oshirasetop.txt"},
		{UrlType.ParticularAbout,  "http://www.publisher.example/sp/korenaani/kodawari/"},
		{UrlType.jsondata,         "http://www.publisher.example/apps/korenaani/gamepackinfo.txt"},
		{UrlType.OtameshiPopup,    "http://www.publisher.example/apps/korenaani/otameshipopup/popup.html"},
	};
	#endregion
	#region instance
	private static NetworkController m_instance = null;

	public static NetworkController Instance
	{
		get { return (m_instance); }
		protected set { m_instance = value; }
	}

	private void Awake()
	{
		// The first instance becomes the singleton and survives scene loads; any later one logs a
		// warning and destroys its own GameObject, so Instance keeps pointing at the first.
		if (m_instance == null) {
			m_instance = this;
			DontDestroyOnLoad(this);
		} else {
			Debug.LogWarning ("Not Support Multi NetworkController");
			Destroy(gameObject);
		}
	}
	#endregion

	private void Start()
	{
		StartCoroutine(UpdateJsonData());
	}

	private IEnumerator UpdateJsonData()
	{
		// The bundled list is always parsed, so it is the fallback when no list has been saved
		// yet.
		TextAsset      ta       = Resources.Load("Parameter/gamepackinfo", typeof(TextAsset)) as TextAsset;
		Json_GamePackListData jgpld_res = JsonData.ToData<Json_GamePackListData>(ta.text);
		Json_GamePackListData jgpld_pref = GlobalGameData.LoadJsonData();
		Json_GamePackListData jgpld;

		if (jgpld_pref == null) {
			jgpld = jgpld_res;
		} else {
			// Same schema version: the later update time wins, and a tie keeps the saved copy.
			// Different versions: the higher jsonVersion wins whatever the dates, e.g. bundled 2
			// against saved 3 keeps the saved list.
			if (jgpld_res.jsonVersion == jgpld_pref.jsonVersion) {
				int re = jgpld_res.update.datetime.CompareTo(jgpld_pref.update.datetime);
				if (re < 0) {
					jgpld = jgpld_pref;
				} else if (re > 0) {
					jgpld = jgpld_res;
				} else {
					jgpld = jgpld_pref;
				}

			} else {
				if (jgpld_res.jsonVersion < jgpld_pref.jsonVersion) {
					jgpld = jgpld_pref;
				} else {
					jgpld = jgpld_res;
				}
			}
		}

		GlobalGameData ggd = GlobalGameData.Instance;
		AssetBundleController abc = AssetBundleController.Instance;
		// Pack types without GamePackData are skipped; for the rest, the android block supplies
		// the bundle URL and version for AssetBundleController plus the prices and charge and sale
		// date windows.
		for (int i=0; i<jgpld.gamepackList.Length; ++i) {
			GamePackData gpd = ggd.GetGamePackData(jgpld.gamepackList[i].eGamePackType);
			if (gpd == null) continue;

			abc.SetDownloadURL (gpd.abID, jgpld.gamepackList [i].android.abUrl);
			abc.SetDownloadVersion (gpd.abID, jgpld.gamepackList [i].android.abVersion);
			gpd.urlShopDetail = jgpld.gamepackList[i].urlShopDetail;
			gpd.chargePrice = jgpld.gamepackList[i].android.price;
			gpd.chargeStartDate.datetime = jgpld.gamepackList[i].android.dtStart.datetime;
			gpd.chargeEndDate.datetime   = jgpld.gamepackList[i].android.dtEnd.datetime;
			gpd.chargeSalePrice = jgpld.gamepackList[i].android.salePrice;
			gpd.chargeSaleStart.datetime = jgpld.gamepackList[i].android.dtSaleStart.datetime;
			gpd.chargeSaleEnd.datetime   = jgpld.gamepackList[i].android.dtSaleEnd.datetime;
		}
		// Local data is applied and one frame passes before any network work starts.
		yield return null;
		
		if (isConnected == false) {
			yield break;
		}

		WWW w3 = new WWW(NetworkController.GetUrl(UrlType.jsondata));
		float time = 0.0f;
		// Polls once per frame; when elapsed time reaches TIMEOUT_SEC the request is disposed and
		// nulled, which ends the loop and makes the next check exit quietly.
		while (w3 != null && !w3.isDone) {
			if (time >= TIMEOUT_SEC) {
				w3.Dispose ();
				w3 = null;
			}
			yield return null;
			time += Time.deltaTime;
		}

		if (w3 == null) yield break;
		if (w3.error != null || string.IsNullOrEmpty(w3.text)) yield break;
	
		Json_GamePackListData jgpld_net = JsonData.ToData<Json_GamePackListData>(w3.text);
		if (jgpld_net == null) yield break;
		// Saved before the comparison, so the next launch sees it as the saved copy even if it is
		// not applied now.
		GlobalGameData.SaveJsonData(jgpld_net);

		// The remote list replaces the current one only with a higher jsonVersion, or the same
		// version and a strictly later update time; otherwise the coroutine ends here.
		if (jgpld.jsonVersion == jgpld_net.jsonVersion) {
			int re = jgpld.update.datetime.CompareTo(jgpld_net.update.datetime);
			if (re < 0) {
				jgpld = jgpld_net;
			} else {
				yield break;
			}

		} else {
			if (jgpld.jsonVersion < jgpld_net.jsonVersion) {
				jgpld = jgpld_net;
			} else {
				yield break;
			}
		}

		// Same per-pack application as above, now using the remote list.
		for (int i=0; i<jgpld.gamepackList.Length; ++i) {
			GamePackData gpd = ggd.GetGamePackData(jgpld.gamepackList[i].eGamePackType);
			if (gpd == null) continue;

			abc.SetDownloadURL (gpd.abID, jgpld.gamepackList [i].android.abUrl);
			abc.SetDownloadVersion (gpd.abID, jgpld.gamepackList [i].android.abVersion);
			gpd.urlShopDetail = jgpld.gamepackList[i].urlShopDetail;
			gpd.chargePrice = jgpld.gamepackList[i].android.price;
			gpd.chargeStartDate.datetime = jgpld.gamepackList[i].android.dtStart.datetime;
			gpd.chargeEndDate.datetime   = jgpld.gamepackList[i].android.dtEnd.datetime;
			gpd.chargeSalePrice = jgpld.gamepackList[i].android.salePrice;
			gpd.chargeSaleStart.datetime = jgpld.gamepackList[i].android.dtSaleStart.datetime;
			gpd.chargeSaleEnd.datetime   = jgpld.gamepackList[i].android.dtSaleEnd.datetime;
		}
	}

	#region お知らせ
	public IEnumerator UpdateOshiraseInfo()
	{
		{
			// Seeds OshiraseNew from the URL saved on an earlier run so it has a value while
			// offline, then fetches OshiraseTop and lets UpdateOshiraseURL replace it.
			string url = GlobalGameData.LoadOshiraseUrl();
			if (string.IsNullOrEmpty(url) == false) {
				if (m_urlList.ContainsKey(UrlType.OshiraseNew) == true) {
					m_urlList[UrlType.OshiraseNew] = url;
				} else {
					m_urlList.Add(UrlType.OshiraseNew, url);
				}
			}
		}

		if (isConnected == false) {
			yield break;
		}

		yield return StartCoroutine (GetResponseHeaders (UrlType.OshiraseTop, UpdateOshiraseURL));
	}

	private void UpdateOshiraseURL(WWW w3)
	{
		// Null, failed or empty responses return early and leave the current OshiraseNew value in
		// place.
		if (w3 == null || string.IsNullOrEmpty(w3.error) == false) {
			return;
		}
		if (string.IsNullOrEmpty(w3.text)) {
			return;
		}

		string strurl = string.Empty;
		{
			StringReader reader = new StringReader(w3.text);
			// The loop runs at most once and keeps only the first line of the body.
			while (true) {
				string line = reader.ReadLine();
				if (line == null) {
					break;
				}
				strurl = line;
				break;
			}
		}
		
		if (m_urlList.ContainsKey(UrlType.OshiraseNew) == true) {
			m_urlList[UrlType.OshiraseNew] = strurl;
		} else {
			m_urlList.Add(UrlType.OshiraseNew, strurl);
		}

		// Saved so that UpdateOshiraseInfo can seed the table on the next launch.
		GlobalGameData.SaveOshiraseUrl (strurl);

	}
	#endregion

	public DateTime GetResponseHeaders_LastModified(UrlType url)
	{
		// Reads the Last-Modified value stored by GetResponseHeaders under Net_Url_LastDate_
		// followed by the enum name; with nothing stored, it returns null.
		string sutr_time = PlayerPrefs.GetString("Net_Url_LastDate_"+url, string.Empty);
		if (string.IsNullOrEmpty(sutr_time) == false) {
			return new DateTime(sutr_time);
		}
		return null;
	}

	public delegate void ResponseHeadersSuccessMethod(WWW w3);

	public IEnumerator GetResponseHeaders(UrlType url, ResponseHeadersSuccessMethod rhsm)
	{
		// Offline, an empty URL, a timeout or an error all skip rhsm; only a finished request
		// without an error reaches the callback.
		if (isConnected == false) {
			yield break;
		}

		string strURL = NetworkController.GetUrl(url);
		if (string.IsNullOrEmpty(strURL)) {
			yield break;
		}

		WWW w3 = new WWW(strURL);
		float time = 0.0f;
		while (w3 != null && !w3.isDone) {
			if (time >= TIMEOUT_SEC) {
				w3.Dispose ();
				w3 = null;
			}
			yield return null;
			time += Time.deltaTime;
		}

		if (w3 != null && string.IsNullOrEmpty(w3.error)) {
        		foreach( KeyValuePair<string,string> p in w3.responseHeaders )
			{
				// Header names are matched without regard to case, at the start of the key; only
				// the first match is stored and saved.
				if (p.Key.IndexOf("Last-Modified", System.StringComparison.CurrentCultureIgnoreCase) != 0) continue;
				PlayerPrefs.SetString("Net_Url_LastDate_" + url, p.Value);
				PlayerPrefs.Save();
				break;
			}
			if (rhsm != null) rhsm(w3);

		} else if (w3 != null) {
			// A timed-out request is null here, so only transport or server errors are logged.
			Debug.Log("net-error:" + w3.error);
		}
	}

	#region 課金チェック
	public static bool isConnected
	{
		// True whenever any reachability is reported; it does not check that the servers answer.
		get { return (Application.internetReachability != NetworkReachability.NotReachable); }
	}
	public static string GetUrl(UrlType url)
	{
		// Unknown types give an empty string, which GetResponseHeaders treats as nothing to fetch.
		if (m_urlList.ContainsKey (url) == true) {
			return m_urlList [url];
		} else {
			return string.Empty;
		}
	}
	
	public static void OpenUrl(UrlType url)
	{
		Application.OpenURL (GetUrl(url));
	}
	
	public static void OpenUrl(string url)
	{
		Application.OpenURL (url);
	}

	public IEnumerator UpdateCharge(ChargeType chargeType, ShopListRoot slr)
	{
		// Waits until ShopScript clears shopWaitFlag, which its scer coroutine or EndRestore does
		// when the store request ends.
		yield return StartCoroutine(ShopScript.Instance.UpdateBuy(chargeType));
		while (ShopScript.Instance.shopWaitFlag) {
			yield return null;
		}
		yield return null;

		// Every Success state is logged with its order ID and moved to SendGA, so each charge is
		// logged only once, including ones left from earlier sessions.
		foreach (ChargeType ct in System.Enum.GetValues(typeof(ChargeType))) {
			if (ct == ChargeType.None) {
				continue;
			}

			GlobalGameData.ChargeState cs = GlobalGameData.Instance.LoadChargeState(ct);
			if (cs != GlobalGameData.ChargeState.Success) {
				continue;
			}

			string orderID = GlobalGameData.Instance.LoadChargeState_OrderID(ct);
			GAnalytics.LogCharge(ct, orderID);

			GlobalGameData.Instance.SaveChargeState(ct, GlobalGameData.ChargeState.SendGA);
		}
		yield return null;

		yield return StartCoroutine(UpdateDownLoad(chargeType));

		// The shop list is refreshed only after slr stops moving between pages.
		if (slr != null) {
			while (slr.IsMovePage()) {
				yield return null;
			}
			slr.UpdateShopList(false);
		}
	}

	public IEnumerator UpdateDownLoad(ChargeType chargeType)
	{
		// Nothing happens unless the pack's chargeFlag is set.
		GamePackData gpd = GlobalGameData.Instance.GetGamePackData(chargeType);
		if (gpd.chargeFlag == true) {

			yield return StartCoroutine(TransactionFade.Instance.startFadeOut());
			Fade.Instance.progressEnable = true;
			Fade.Instance.progressValue  = 0.0f;
			TransactionFade.Instance.progressEnable = true;
			TransactionFade.Instance.progressValue  = 0.0f;

			bool cached;
			cached = AssetBundleController.Instance.IsCached(gpd.abID);
			Debug.Log("DL(S) [" + gpd.abID + "] Cached:" + cached);

			// Download runs as a separate coroutine; this loop copies its progress into both fade
			// bars each frame until IsDownloading turns false.
			StartCoroutine(AssetBundleController.Instance.Download(gpd.abID));
			while (AssetBundleController.Instance.IsDownloading(gpd.abID)) {
				float progress = AssetBundleController.Instance.GetDownloadProgress(gpd.abID);

				Fade.Instance.progressValue = progress;
				TransactionFade.Instance.progressValue = progress;
				yield return null;
			}
			int result = AssetBundleController.Instance.GetDownloadResult(gpd.abID);
			Debug.Log("DL(E) [" + gpd.abID + "] Result:" + result);

			if (0 < result) {
				cached = AssetBundleController.Instance.IsCached(gpd.abID);

				float time = 0.0f;
				// After a positive result, IsCached is polled every 0.5 s; time counts in fixed
				// 0.5 s steps, so the wait ends once the sum reaches CACHED_TIMEOUT_SEC.
				while (cached == false) {
					if (time >= AssetBundleController.CACHED_TIMEOUT_SEC) {
						break;
					}
					yield return new WaitForSeconds(0.5f);
					cached = AssetBundleController.Instance.IsCached(gpd.abID);
					time += 0.5f;
				}

				Debug.Log("DL(E) [" + gpd.abID + "] Cached:" + cached);
			}
			yield return null;
			Fade.Instance.progressEnable = false;
			TransactionFade.Instance.progressEnable = false;
			yield return StartCoroutine(TransactionFade.Instance.startFadeIn());
		}
	}

	public IEnumerator UpdateRestore(ShopListRoot slr)
	{
		// ChargeType.None makes ShopScript query the store inventory instead of buying; no
		// download follows a restore.
		yield return StartCoroutine(ShopScript.Instance.UpdateBuy(ChargeType.None));
		while (ShopScript.Instance.shopWaitFlag) {
			yield return null;
		}
		yield return null;

		foreach (ChargeType ct in System.Enum.GetValues(typeof(ChargeType))) {
			if (ct == ChargeType.None) {
				continue;
			}
			
			GlobalGameData.ChargeState cs = GlobalGameData.Instance.LoadChargeState(ct);
			if (cs != GlobalGameData.ChargeState.Success) {
				continue;
			}
			
			string orderID = GlobalGameData.Instance.LoadChargeState_OrderID(ct);
			GAnalytics.LogCharge(ct, orderID);
			
			GlobalGameData.Instance.SaveChargeState(ct, GlobalGameData.ChargeState.SendGA);
		}

		if (slr != null) {
			while (slr.IsMovePage()) {
				yield return null;
			}
			slr.UpdateShopList(false);
		}
	}
	#endregion
}
