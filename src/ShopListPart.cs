/*
 * Lists game packs for purchase or browsing. OnLoad reads two work params: Shop_GamePack_Type, the
 * pack to start on (None if unset), and Shop_Back, the part to return to (Title if unset). It then
 * awaits three prefab loads. OnSetup hides the back button when returning to Title and fills
 * ShopListRoot with the full GamePackList when coming from GameMain, or the ShopList order
 * otherwise. OnButton handles back, home, restore and paging, and sends any other button name to
 * pack handling. That handling either opens the purchase dialog or writes work params and moves to
 * GameMain or ShopDetail.
 */
using System.Collections;
using UnityEngine;

public class ShopListPart : PartBase
{
	#region -------------------- member
	private ShopListRoot		m_slr;
	private DialogChildLock		m_dlgChildlock;
	private GamePackType		m_gptype;
	/// <summary>
	/// Part to return to on back: Title when Shop_Back is unset, and a GameMain2 value is mapped to
	/// GameMain when leaving.
	/// </summary>
	private ePart				m_partBack;
	#endregion

	// ========================================
	/// <summary>
	/// Gets the on load.
	/// </summary>
	/// <returns>The on load.</returns>
	public override IEnumerator OnLoad()
	{
		Debug.Log("ShopListPart:OnLoad()");
		/// GP指定受け取り
		{
			bool	flag = GlobalGameData.Instance.IsWorkParamInt("Shop_GamePack_Type");
			m_gptype = (GamePackType)GlobalGameData.Instance.GetWorkParamInt("Shop_GamePack_Type");
			if (flag == false) m_gptype = GamePackType.None;
		}
		Debug.Log("Select GP-Type:" + m_gptype.ToString());
		/// 戻り指定
		{
			bool	flag = GlobalGameData.Instance.IsWorkParamInt("Shop_Back");
			// A missing Shop_Back defaults to Title, which also makes OnSetup hide the back
			// button.
			m_partBack = (ePart)GlobalGameData.Instance.GetWorkParamInt("Shop_Back");
			if (flag == false) m_partBack = ePart.Title;
		}
		Debug.Log("Back Part:" + m_partBack.ToString());

		// サウンドデータ
		yield return StartCoroutine(LoadObjectAsync("Prefabs/ShopList/SoundData", typeof(GameObject)));
		// UIパネル
		yield return StartCoroutine(LoadObjectAsync("Prefabs/ShopList/ShopListUIPanel", typeof(GameObject)));
		// ダイアログ
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogChildLock_Panel", typeof(GameObject)));
		yield return null;
	}

	/// <summary>
	/// Raises the setup event.
	/// </summary>
	public override void OnSetup()
	{
		Debug.Log("ShopListPart:OnSetup()");
		// サウンドデータ
		var go = InstantiateObject((int)IDParts.SOUND);
		var sd = go.GetComponent<SoundData>();
		sd.SettingSoundData(eSoundPart.Part_0);

		// UIパネル
		go = InstantiateObject((int)IDParts.PANEL);
		if (m_partBack == ePart.Title)
		{
			// 制約付きマシンではタイトルから遷移しない
			var t = go.transform.Find("Panel/BtnBack");
			// Transform.Find returns null when the path is missing, so a panel without
			// Panel/BtnBack is left unchanged.
			if (t != null)
			{
				t.gameObject.SetActive(false);
			}
		}
		m_slr = go.GetComponent<ShopListRoot>();
		if (m_partBack == ePart.GameMain)
		{
			// ゲーム内部からの遷移の時は全部の商品を並べる
			m_slr.packList = GlobalGameData.Instance.GetGamePackDataList(GlobalGameData.GPDList_SortType.GamePackList);
		}
		else
		{
			// 通常表示
			m_slr.packList = GlobalGameData.Instance.GetGamePackDataList(GlobalGameData.GPDList_SortType.ShopList);
		}
		// Init runs after packList and startPack are assigned, so both must be set before it.
		m_slr.startPack = m_gptype;
		m_slr.Init();

		// ダイアログ
		go = InstantiateObject((int)IDParts.DIALOG);
		m_dlgChildlock = go.GetComponent<DialogChildLock>();
		m_dlgChildlock.Init();
		// Each dialog button sets modeGA again before opening, so 0 here is only the starting
		// value.
		m_dlgChildlock.modeGA = 0;

		// BGM
		if (SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0) == false)
		{
			SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
		}
	}

	/// <summary>
	/// Raises the delete event.
	/// </summary>
	public override void OnDelete()
	{
		Debug.Log("ShopListPart:OnDelete()");
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (IsSetup() == false) return;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape builds a throwaway object named BtnBack. StartCoroutine runs OnButton up to
			// its first yield immediately, so trg.name is read before Destroy, and Unity defers
			// the destruction to the end of the frame anyway.
			GameObject back = new GameObject("BtnBack");
			StartCoroutine(OnButton(back));
			Destroy(back);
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
				if (m_partBack == ePart.GameMain2)
				{
					m_partBack = ePart.GameMain;
				}
				PartControl.Instance.nextPart(m_partBack);
			}
			break;
		case "BtnHome":
			{
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
				PartControl.Instance.nextPart(ePart.Title);
			}
			break;
		case "BtnRestore":
			{
				// Restore goes through the child-lock dialog; a result above 0 runs UpdateRestore
				// with the list root.
				if (m_dlgChildlock.isOpen == false)
				{
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
					m_dlgChildlock.modeGA = 0;
					m_dlgChildlock.onExecution = (int result) =>
					{
						if (result > 0)
						{
							SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
							StartCoroutine(NetworkController.Instance.UpdateRestore(m_slr));
							return true;
						}
						return false;
					};
					yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgChildlock));
				}
			}
			break;

		case "BtnL":
			{
				// Presses are ignored while IsMovePage() reports a move in progress, so page steps
				// do not stack.
				if (m_slr.IsMovePage() == false)
				{
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
					m_slr.MovePage(-1);
				}
			}
			break;
		case "BtnR":
			{
				if (m_slr.IsMovePage() == false)
				{
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
					m_slr.MovePage(+1);
				}
			}
			break;

		default:
			{
				// Any other name is treated as a pack button. The pack type comes from the list
				// root, the item index from the button name, and GetBtnBuy decides between the
				// purchase dialog and navigation.
				GamePackType gptype = m_slr.GetBtnPackType();
				int itemIndex = m_slr.GetBtnItemIndex(trg.name);
				if (m_slr.GetBtnBuy(trg.name) == true)
				{
					// 購入確認
					if (m_dlgChildlock.isOpen == false)
					{
						SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
						var	gpdata = GlobalGameData.Instance.GetGamePackData(gptype);
						GAnalytics.LogEvent_Click(GAnalytics.ClickType.GPDB, gpdata.packType);
						// modeGA 1 marks this as the list purchase dialog. The callback captures
						// gpdata, so the charge uses the pack chosen at press time.
						m_dlgChildlock.modeGA = 1;
						m_dlgChildlock.onExecution = (int result) =>
						{
							if (result > 0)
							{
								SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
								StartCoroutine(NetworkController.Instance.UpdateCharge(gpdata.chargeType, m_slr));
								return true;
							}
							return false;
						};
						yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgChildlock));
					}
				}
				else
				{
					// 詳細ページへ遷移
					var gpdata = GlobalGameData.Instance.GetGamePackData(gptype);
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
					// A pack with chargeFlag set and an item index >= 0 goes straight to GameMain,
					// with the choice stored in the Select_* work params. Otherwise the part moves
					// to ShopDetail, whose OnLoad reads Shop_GamePack_Type.
					if (gpdata.chargeFlag == true && itemIndex >= 0)
					{
						GAnalytics.LogEvent_Click(GAnalytics.ClickType.GC,gptype, gpdata.item[itemIndex].strItemName);
						GlobalGameData.Instance.SetWorkParamInt("Select_Favorite_Flag", 0);
						GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Type", (int)gptype);
						GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Item", itemIndex);
						PartControl.Instance.nextPart(ePart.GameMain);
					}
					else
					{
						GAnalytics.LogEvent_Click(GAnalytics.ClickType.GWV, gptype);
						GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)gptype);
						PartControl.Instance.nextPart(ePart.ShopDetail);
					}
				}
			}
			break;
		}
		
		yield return null;
	}
}
