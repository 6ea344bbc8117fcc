using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Top screen: start (pack list), menu behind a hold-to-enter parents' gate, and the notices. A new
/// notice opens by itself once; a notice page linking to a pack's shop page leads to that pack's
/// shop detail. The back key asks whether to quit.
/// </summary>
public class TitlePart : PartBase
{
	private DialogChildLock2 m_dlgChildLock;
	private DialogAppQuit m_dlgAppQuit;
	/// <summary>
	/// Set when the gate is passed; the menu is entered once the gate has closed.
	/// </summary>
	private bool m_nextMenu;
	/// <summary>
	/// Set once the new notice's own page has begun to load; loads after it are followed links.
	/// </summary>
	private bool m_newLoaded;

	public override IEnumerator OnLoad()
	{
		Debug.Log("TitlePart:OnLoad()");
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Title/SoundData", typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Title/TitleUIPanel", typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogChildLock2_Panel", typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogAppQuit_Panel", typeof(GameObject)));
		yield return null;
	}

	public override void OnSetup()
	{
		Debug.Log("TitlePart:OnSetup()");
		GameObject akdata = InstantiateObject(0);
		SoundData asd = akdata.GetComponent<SoundData>();
		asd.SettingSoundData(eSoundPart.Part_0);
		InstantiateObject(1);

		GameObject go = InstantiateObject(2);
		m_dlgChildLock = go.GetComponent<DialogChildLock2>();
		m_dlgChildLock.Init();
		go = InstantiateObject(3);
		m_dlgAppQuit = go.GetComponent<DialogAppQuit>();
		m_dlgAppQuit.Init();
		m_nextMenu = false;

		if (!SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0)) {
			SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
		}

		OpenOshiraseNew();
	}

	public override void OnDelete()
	{
		Debug.Log("TitlePart:OnDelete()");
	}

	void Update()
	{
		if (!IsSetup()) { return; }
		if (m_nextMenu && !m_dlgChildLock.isOpen) {
			m_nextMenu = false;
			PartControl.Instance.nextPart(ePart.Menu);
			return;
		}
		// The back key asks whether to quit, but only while nothing else is shown or moving.
		if (Input.GetKeyUp(KeyCode.Escape) && Input.enabled && !IsBusy()) {
			Debug.Log("TitlePart:Escape => DialogAppQuit");
			StartCoroutine(DialogControl.Instance.openDialog(m_dlgAppQuit));
		}
	}

	/// <summary>
	/// A web view or a dialog is open, or a screen change has begun.
	/// </summary>
	private bool IsBusy()
	{
		return WebViewController.Instance.isOpen || m_dlgChildLock.isOpen || m_dlgAppQuit.isOpen
			|| m_nextMenu || PartControl.Instance.isFadeFlag;
	}

	private IEnumerator OnButton(GameObject trg)
	{
		string gname = trg.name;
		if (IsBusy()) {
			yield break;
		}
		switch (gname) {
		case "BtnStart":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			PartControl.Instance.nextPart(ePart.GamePackList);
			break;
		case "BtnMenu":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			// Only a hold long enough on the gate's button passes; anything else keeps it open.
			m_dlgChildLock.onExecution = (int result) => {
				if (result > 0) {
					m_nextMenu = true;
					return true;
				}
				return false;
			};
			yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgChildLock));
			break;
		case "BtnOshirase":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			WebViewController.Instance.SetOnLoadBegin(WV_OnLoadBeginList);
			WebViewController.Instance.OpenWebView(UrlType.OshiraseList, 760, 640);
			GlobalGameData.SaveOshiraseListViewDate();
			break;
		}
		yield return null;
	}

	/// <summary>
	/// Opens the new notice when the server's copy changed after it was last shown (or it never
	/// was), and remembers that it was shown.
	/// </summary>
	private void OpenOshiraseNew()
	{
		if (string.IsNullOrEmpty(GlobalGameData.LoadOshiraseUrl())) { return; }
		if (string.IsNullOrEmpty(NetworkController.GetUrl(UrlType.OshiraseNew))) { return; }
		if (WebViewController.Instance.isOpen) { return; }

		DateTime lastModified = NetworkController.Instance.GetResponseHeaders_LastModified(UrlType.OshiraseTop);
		DateTime viewDate = GlobalGameData.LoadOshiraseViewDate();
		bool isNew;
		if (viewDate == null || !viewDate.IsValid()) {
			isNew = true;
		}
		else {
			isNew = (lastModified != null && lastModified.IsValid() && lastModified.datetime > viewDate.datetime);
		}
		if (!isNew) { return; }

		Debug.Log("TitlePart:Oshirase New");
		m_newLoaded = false;
		WebViewController.Instance.SetOnLoadBegin(WV_OnLoadBeginNew);
		WebViewController.Instance.OpenWebView(UrlType.OshiraseNew, 760, 570);
		GlobalGameData.SaveOshiraseViewDate();
	}

	private void WV_OnLoadBeginNew(string url)
	{
		// The notice's own first load is not a followed link, even where it is a pack's page.
		if (!m_newLoaded && url == NetworkController.GetUrl(UrlType.OshiraseNew)) { m_newLoaded = true; return; }
		OnLoadBeginShopDetail(url, GAnalytics.ClickType.TOP);
	}

	private void WV_OnLoadBeginList(string url)
	{
		OnLoadBeginShopDetail(url, GAnalytics.ClickType.TOL);
	}

	/// <summary>
	/// A notice page loading a shop-listed pack's page closes the view and opens that pack's shop
	/// detail; its back leads to the shop list, whose own way back (Shop_Back) is this screen.
	/// </summary>
	private void OnLoadBeginShopDetail(string url, GAnalytics.ClickType clickType)
	{
		GamePackType selectPack = GamePackType.None;
		List<GamePackData> gpdList = GlobalGameData.Instance.GetGamePackDataList(GlobalGameData.GPDList_SortType.ShopList);
		for (int i = 0; i < gpdList.Count; ++i) {
			if (string.IsNullOrEmpty(gpdList[i].urlShopDetail)) {
				continue;
			}
			if (url.Equals(gpdList[i].urlShopDetail)) {
				selectPack = gpdList[i].packType;
			}
		}
		if (selectPack == GamePackType.None) {
			return;
		}
		Debug.Log("TitlePart:ShopDetail " + selectPack);
		GAnalytics.LogEvent_Click(clickType, selectPack);

		WebViewController.Instance.CloseWebView();

		GlobalGameData.Instance.SetWorkParamInt("Shop_Back", (int)ePart.Title);
		GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)selectPack);
		PartControl.Instance.nextPart(ePart.ShopDetail);
	}
}
