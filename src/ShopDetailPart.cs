/*
 * Shows one game pack's detail page in a web view, steps through the ShopList-ordered packs with
 * L/R, and gates buy and download behind a child-lock dialog. OnLoad reads the Shop_GamePack_Type
 * work param and awaits three prefab loads. OnSetup finds that pack's index, draws its buttons and
 * price through SettingObject, opens the web view, and keeps its back-watcher coroutine in
 * m_uwvback. Opening a dialog stops the watcher and closes the view. Update reopens it when the
 * dialog closes unaccepted, and UpdateCharge or UpdateDownLoad reopen it after an accepted
 * request.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopDetailPart : PartBase
{
	#region -------------------- member
	/// <summary>
	/// SetupPrice appends a single decimal digit to this prefix to form each digit sprite name.
	/// </summary>
	private const string m_strPriceNumSprName	= "gpdetail_con_";

	/// <summary>
	/// ShopList-ordered packs; m_gpIndex selects the shown one, and the L/R buttons wrap it around
	/// this list.
	/// </summary>
	private List<GamePackData>	m_packList;
	private GamePackType	m_gptype;
	private int				m_gpIndex;

	private PageMarkRoot	m_pmr;
	private GameObject		m_btnD;
	private GameObject		m_btnP;
	private GameObject		m_btnS;
	private GameObject		m_kakakuNml;
	private GameObject		m_kakaku;
	private GameObject		m_sale;
	private GameObject		m_salek;
	private UISprite		m_nmlPrice100;
	private UISprite		m_nmlPrice10;
	private UISprite		m_nmlPrice1;
	private UISprite		m_price100;
	private UISprite		m_price10;
	private UISprite		m_price1;
	private UISprite		m_salePrice100;
	private UISprite		m_salePrice10;
	private UISprite		m_salePrice1;

	/// <summary>
	/// m_dlgFlag is set when a buy or download dialog opens and is cleared only when that dialog is
	/// accepted; Update uses it to reopen the web view after a cancel.
	/// </summary>
	private DialogChildLock	m_dlgChildlock;
	private bool			m_dlgFlag;

	/// <summary>
	/// Handle of the UpdateWebViewBack coroutine. Null means the watcher is not running, and Update
	/// restarts it only in that case.
	/// </summary>
	private Coroutine		m_uwvback;
	#endregion

	// ========================================
	// ========================================
	/// <summary>
	/// Gets the on load.
	/// </summary>
	/// <returns>The on load.</returns>
	public override IEnumerator OnLoad()
	{
		Debug.Log("ShopDetailPart:OnLoad()");
		/// GP指定受け取り
		bool	gpflag = GlobalGameData.Instance.IsWorkParamInt("Shop_GamePack_Type");
		// The cast runs even when the key is absent; the flag check on the next line then replaces
		// the result with None.
		m_gptype = (GamePackType)GlobalGameData.Instance.GetWorkParamInt("Shop_GamePack_Type");
		if (gpflag == false) m_gptype = GamePackType.None;
		Debug.Log("Select GP-Type:" + m_gptype.ToString());

		// サウンドデータ
		yield return StartCoroutine(LoadObjectAsync("Prefabs/ShopDetail/SoundData", typeof(GameObject)));
		// UIパネル
		yield return StartCoroutine(LoadObjectAsync("Prefabs/ShopDetail/ShopDetailUIPanel", typeof(GameObject)));
		// ダイアログ
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogChildLock_Panel", typeof(GameObject)));
		yield return null;
	}

	/// <summary>
	/// Raises the setup event.
	/// </summary>
	public override void OnSetup()
	{
		Debug.Log("ShopDetailPart:OnSetup()");
		// サウンドデータ
		var go = InstantiateObject((int)IDParts.SOUND);
		var sd = go.GetComponent<SoundData>();
		sd.SettingSoundData(eSoundPart.Part_0);

		go = InstantiateObject((int)IDParts.PANEL);
		m_btnD = go.transform.Find("BtnDownLoad").gameObject;
		m_btnP = go.transform.Find("BtnPurchased").gameObject;
		m_btnS = go.transform.Find("BtnShop").gameObject;
		m_kakakuNml = go.transform.Find("BtnShop/kakaku_normal").gameObject;
		m_kakaku = go.transform.Find("BtnShop/kakaku").gameObject;
		m_sale = go.transform.Find("BtnShop/sale").gameObject;
		m_salek = go.transform.Find("BtnShop/sale_kakaku").gameObject;
		m_nmlPrice100	= go.transform.Find("BtnShop/kakaku_normal/num100").gameObject.GetComponent<UISprite>();
		m_nmlPrice10	= go.transform.Find("BtnShop/kakaku_normal/num10").gameObject.GetComponent<UISprite>();
		m_nmlPrice1		= go.transform.Find("BtnShop/kakaku_normal/num1").gameObject.GetComponent<UISprite>();
		m_price100		= go.transform.Find("BtnShop/kakaku/num100").gameObject.GetComponent<UISprite>();
		m_price10		= go.transform.Find("BtnShop/kakaku/num10").gameObject.GetComponent<UISprite>();
		m_price1		= go.transform.Find("BtnShop/kakaku/num1").gameObject.GetComponent<UISprite>();
		
		m_salePrice100	= go.transform.Find("BtnShop/sale_kakaku/num100").gameObject.GetComponent<UISprite>();
		m_salePrice10	= go.transform.Find("BtnShop/sale_kakaku/num10").gameObject.GetComponent<UISprite>();
		m_salePrice1	= go.transform.Find("BtnShop/sale_kakaku/num1").gameObject.GetComponent<UISprite>();

		m_pmr = go.transform.Find("PageMark").gameObject.GetComponent<PageMarkRoot>();

		// The dialog starts with modeGA 0 and m_dlgFlag false, so Update does not try to reopen
		// the web view before any dialog has opened.
		go = InstantiateObject((int)IDParts.DIALOG);
		m_dlgChildlock = go.GetComponent<DialogChildLock>();
		m_dlgChildlock.Init();
		m_dlgChildlock.modeGA = 0;
		m_dlgFlag = false;

		m_packList = GlobalGameData.Instance.GetGamePackDataList(GlobalGameData.GPDList_SortType.ShopList);
		// With no matching pack, m_gpIndex keeps its default 0; when several packs match, the last
		// one wins.
		for (int i = 0; i < m_packList.Count; i++)
		{
			if (m_packList[i].packType == m_gptype)
			{
				m_gpIndex = i;
			}
		}

		// Page marks are sized to the pack count, and SettingObject highlights the mark at
		// m_gpIndex.
		m_pmr.Setup(m_packList.Count);

		SettingObject();

		// WEBVIEW
		WebViewController.Instance.OpenWebView(m_packList[m_gpIndex].urlShopDetail, -1, 504, false);
		// The watcher handle is stored so the button handlers can stop it; UpdateWVBack is its
		// callback.
		m_uwvback = StartCoroutine(WebViewController.Instance.UpdateWebViewBack(UpdateWVBack));

		// BGM
		if (SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0) == false)
		{
			SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
		}
	}

	/// <summary>
	/// Redraws the button area for the pack at m_gpIndex and moves the page mark. It is called at
	/// setup, after L/R and after a charge or download finishes, and each branch sets the active
	/// state of all three buttons.
	/// </summary>
	private void SettingObject()
	{
		System.DateTime now = System.DateTime.Now;
		GamePackData gppd = m_packList[m_gpIndex];
		m_pmr.markIndex = m_gpIndex;

		// 課金有り
		if (gppd.chargeFlag == true)
		{
			// キャッシュあり
			var isCached = AssetBundleController.Instance.IsCached(gppd.abID);
			// With chargeFlag set, the asset bundle cache decides the button: Purchased when
			// cached, DownLoad otherwise, and the shop button stays hidden.
			if (isCached == true)
			{
				m_btnD.SetActive(false);
				m_btnP.SetActive(true);
			}
			else
			{
				m_btnD.SetActive(true);
				m_btnP.SetActive(false);
			}
			m_btnS.SetActive(false);
		}
		// 課金無し
		else
		{
			m_btnD.SetActive(false);
			m_btnP.SetActive(false);
			m_btnS.SetActive(true);
			// The price is read at a fresh DateTime.Now, while the sale check below uses the now
			// captured at the top.
			int nprice = gppd.GetGamePackPrice(System.DateTime.Now);
			// セール中
			if (gppd.GetGamePackMark(now) == GamePackMarkType.Sale)
			{
				// During a sale, kakaku shows the GetGamePackPrice result and sale_kakaku shows
				// chargePrice, along with the sale label; otherwise only kakaku_normal shows, with
				// the GetGamePackPrice result.
				m_kakakuNml.SetActive(false);
				m_kakaku.SetActive(true);
				m_sale.SetActive(true);
				m_salek.SetActive(true);
				SetupPrice(nprice, m_price1, m_price10, m_price100);
				SetupPrice(gppd.chargePrice, m_salePrice1, m_salePrice10, m_salePrice100);
			}
			// 通常
			else
			{
				m_kakakuNml.SetActive(true);
				m_kakaku.SetActive(false);
				m_sale.SetActive(false);
				m_salek.SetActive(false);
				SetupPrice(nprice, m_nmlPrice1, m_nmlPrice10, m_nmlPrice100);
			}
		}
	}
	
	/// <summary>
	/// Splits price into three decimal digits, ones first. The ones digit shows for any price &gt;=
	/// 0, while the tens and hundreds show only when the remaining quotient is above 0, which hides
	/// leading zeros. Examples: 120 shows 1,2,0; 5 shows only 5; 1234 shows 2,3,4 because the
	/// thousands are dropped; a negative price hides all three.
	/// </summary>
	private void SetupPrice(int price, UISprite sprPrice1, UISprite sprPrice10, UISprite sprPrice100)
	{
		int price1 = price % 10;
		if (price >= 0)
			sprPrice1.gameObject.SetActive(true);
		else
			sprPrice1.gameObject.SetActive(false);
		sprPrice1.spriteName = m_strPriceNumSprName + price1.ToString();
		price = price / 10;
		
		int price10 = price % 10;
		if (price > 0)
			sprPrice10.gameObject.SetActive(true);
		else
			sprPrice10.gameObject.SetActive(false);
		sprPrice10.spriteName = m_strPriceNumSprName + price10.ToString();
		price = price / 10;
		
		int price100 = price % 10;
		if (price > 0)
			sprPrice100.gameObject.SetActive(true);
		else
			sprPrice100.gameObject.SetActive(false);
		sprPrice100.spriteName = m_strPriceNumSprName + price100.ToString();
	}

	/// <summary>
	/// Raises the delete event.
	/// </summary>
	public override void OnDelete()
	{
		Debug.Log("ShopDetailPart:OnDelete()");
	}

	// ========================================
	/// <summary>
	/// WEBVIEWのバックボタン更新
	/// </summary>
	private void UpdateWVBack()
	{
		// Callback handed to UpdateWebViewBack; when invoked it moves to the ShopList part.
		PartControl.Instance.nextPart(ePart.ShopList);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (IsSetup() == false) return;

		// This branch is reached after a buy or download dialog closes without acceptance, because
		// accepting clears m_dlgFlag first. It reopens the web view only if the watcher was
		// stopped, then clears the flag so it runs once.
		if (m_dlgChildlock.isOpen == false && m_dlgFlag == true)
		{
			Debug.Log("AA:" + m_dlgChildlock.isOpen + ":" + m_dlgFlag);
			if (m_uwvback == null)
			{
				WebViewController.Instance.OpenWebView(m_packList[m_gpIndex].urlShopDetail, -1, 504, false);
				m_uwvback = StartCoroutine(WebViewController.Instance.UpdateWebViewBack(UpdateWVBack));
			}
			m_dlgFlag = false;
		}

		// Escape is ignored while the child-lock dialog is open, so back is taken only when no
		// dialog shows.
		if (Input.GetKeyUp(KeyCode.Escape) && m_dlgChildlock.isOpen == false)
		{
			// The back button is looked up by its scene name and passed to OnButton.
			StartCoroutine(OnButton(GameObject.Find("BtnBack")));
		}
	}

	//----------------------------------------
	/// <summary>
	/// Raises the button event.
	/// </summary>
	/// <param name="trg">Button.</param>
	private IEnumerator OnButton(GameObject trg)
	{
		string name = trg.name;

		switch (name)
		{
		case "BtnBack":
			{
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
				// WEBVIEW
				if (m_uwvback != null)
				{
					// The watcher is stopped and cleared before the web view is closed and the
					// part moves to ShopList.
					StopCoroutine(m_uwvback);
					m_uwvback = null;
				}
				WebViewController.Instance.CloseWebView();
				PartControl.Instance.nextPart(ePart.ShopList);
			}
			break;
		case "BtnL":
			{
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
				// Example with 3 packs: L from index 0 gives 2, and R from 2 gives 0.
				// SettingObject then redraws the buttons and page mark, and the open web view
				// loads the new pack's page.
				m_gpIndex--;
				if (m_gpIndex < 0) m_gpIndex = m_packList.Count - 1;
				SettingObject();
				WebViewController.Instance.LoadWebView(m_packList[m_gpIndex].urlShopDetail);
			}
			break;
		case "BtnR":
			{
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
				m_gpIndex++;
				if (m_gpIndex >= m_packList.Count) m_gpIndex = 0;
				SettingObject();
				WebViewController.Instance.LoadWebView(m_packList[m_gpIndex].urlShopDetail);
			}
			break;
		case "BtnShop":
			{
				if (m_dlgChildlock.isOpen == false)
				{
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
					// Logs the click with the current pack type before the dialog opens.
					GAnalytics.LogEvent_Click(GAnalytics.ClickType.GB, m_packList[m_gpIndex].packType);
					// WEBVIEW
					if (m_uwvback != null)
					{
						// The view is closed only when the watcher is running. m_dlgFlag is then
						// set so Update reopens the view if the dialog is cancelled.
						StopCoroutine(m_uwvback);
						m_uwvback = null;
						WebViewController.Instance.CloseWebView();
					}
					m_dlgFlag = true;
					m_dlgChildlock.modeGA = 2;
					// A result above 0 accepts: the flag is cleared so Update leaves the view
					// closed, and UpdateCharge reopens it after the request. Any other result
					// returns false and leaves m_dlgFlag set.
					m_dlgChildlock.onExecution = (int result) =>
					{
						if (result > 0)
						{
							SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
							m_dlgFlag = false;
							StartCoroutine(UpdateCharge());
							return true;
						}
						return false;
					};
					// OnButton waits for openDialog to finish before its final yield.
					yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgChildlock));
				}
			}
			break;
		case "BtnDownLoad":
			{
				if (m_dlgChildlock.isOpen == false)
				{
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
					// WEBVIEW
					if (m_uwvback != null)
					{
						StopCoroutine(m_uwvback);
						m_uwvback = null;
						WebViewController.Instance.CloseWebView();
					}
					m_dlgFlag = true;
					// Same dialog flow as BtnShop, but with modeGA 0 and UpdateDownLoad as the
					// accepted action.
					m_dlgChildlock.modeGA = 0;
					m_dlgChildlock.onExecution = (int result) =>
					{
						if (result > 0)
						{
							SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
							m_dlgFlag = false;
							StartCoroutine(UpdateDownLoad());
							return true;
						}
						return false;
					};
					yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgChildlock));
				}
			}
			break;
		}

		yield return null;
	}
	
	// ========================================
	/// <summary>
	/// 購入更新
	/// </summary>
	private IEnumerator UpdateCharge()
	{
		// Waits on the charge request for the current pack's chargeType. SettingObject then picks
		// the button from the updated charge or cache state, and after one frame the web view and
		// its watcher are restarted.
		yield return NetworkController.Instance.UpdateCharge(m_packList[m_gpIndex].chargeType, null);
		SettingObject();
		yield return null;
		WebViewController.Instance.OpenWebView(m_packList[m_gpIndex].urlShopDetail, -1, 504, false);
		m_uwvback = StartCoroutine(WebViewController.Instance.UpdateWebViewBack(UpdateWVBack));
	}
	/// <summary>
	/// ダウンロード更新
	/// </summary>
	private IEnumerator UpdateDownLoad()
	{
		// Same sequence as UpdateCharge, using the download request for the current pack's
		// chargeType.
		yield return NetworkController.Instance.UpdateDownLoad(m_packList[m_gpIndex].chargeType);
		SettingObject();
		yield return null;
		WebViewController.Instance.OpenWebView(m_packList[m_gpIndex].urlShopDetail, -1, 504, false);
		m_uwvback = StartCoroutine(WebViewController.Instance.UpdateWebViewBack(UpdateWVBack));
	}
}
