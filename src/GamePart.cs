/*
 * Runs the screen that plays one game pack item at a time, chosen from work parameters that
 * earlier screens leave in GlobalGameData. OnLoad reads the chosen pack, item and favorite mode,
 * loads prefabs and starts the first switch; OnSetup then builds the buttons and dialogs from
 * those prefabs. Every switch goes through ChangeGameActionUpdate, which either restarts the
 * current ActionController or loads a new one, swaps it in with an optional transition and writes
 * the choice back to the work parameters. Button presses reach OnButton by object name, and the
 * trial pack counts presses of change and select, opening a web popup on every fifth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePart : PartBase
{
	//______________________________________________________________________
	// 定数宣言区

	// おすすめ画面用
	private const int DlgRecommend_Count_Max = 5;


	//______________________________________________________________________
	// フィールド宣言区
	
	private List<ActionController> m_actionList = new List<ActionController>();

	/// <summary>
	/// Pack type and item index of the current game; OnButton_BtnChange advances them before a
	/// switch, and ChangeGameActionUpdate sets them and writes them back to the work parameters.
	/// </summary>
	private GamePackType m_gpt;
	private int m_gpItemIndex;
	
	/// <summary>
	/// Data for m_gpt, fetched again by each switch; the length of its item array bounds
	/// m_gpItemIndex.
	/// </summary>
	private GamePackData m_gpd;

	/// <summary>
	/// Favorite mode makes the change button cycle through the favorite list instead of the current
	/// pack's items; m_nOkiniiriIndex is the position of the current game in that list, or -1 when
	/// it is not there.
	/// </summary>
	private bool m_bOkiniiri;
	private int	m_nOkiniiriIndex;

	/// <summary>
	/// These point at the addPos child of each favorite button; only one of the pair sits at the
	/// local origin, the other is moved to local y 1000.
	/// </summary>
	private GameObject m_btnFavoriteEntry;
	private GameObject m_btnFavoriteCancel;

	private UIButton m_btnNextAction;
	private UIButton m_btnChange;

	/// <summary>
	/// m_panelBG stays inactive as a template; each loaded game gets an active clone under its
	/// action root, colored through m_sprBG, while m_sprBG2 is the panel backdrop given the same
	/// color.
	/// </summary>
	private UISprite m_sprBG;
	private GameObject m_panelBG;

	private UISprite m_sprBG2;

	private EffectChangeGame m_changeEffect;

	private DialogRecommend m_dlgRecommend;

	private DialogYesNo m_dlgBase;
	/// <summary>
	/// Set by WV_OnLoadBegin1 when the popup led to a shop detail page; OpenWebRecommend1 reads it
	/// after the view closes to decide whether to run its own follow-up.
	/// </summary>
	private bool m_onLoadBegin1Flag = false;

	/// <summary>
	/// True while ChangeGameActionUpdate is switching; read through isChangeGameAction.
	/// </summary>
	private bool m_bChangeGameActionFlag;


	//______________________________________________________________________
	// パブリック関数区
	
	//----------------------------------------------------------------------
	public override IEnumerator OnLoad()
	{
		Debug.Log("GamePart:OnLoad()");

		// サウンド再生を停止
		SoundControl.Instance.Stop(eSoundType.BGM, 0.1f);
		SoundControl.Instance.Stop(eSoundType.SE, 0.1f);
		SoundControl.Instance.Stop(eSoundType.VOICE, 0.1f);


		// Missing work parameters fall back to GamePackType.None and item 0.
		m_gpt = GamePackType.None;

			// 遊びたかったものの種類を確認する
		if (GlobalGameData.Instance.IsWorkParamInt("Select_GamePack_Type"))
		{
			m_gpt = (GamePackType)GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Type");
		}

		m_gpItemIndex = 0;

			// 遊びたかったものの種類の中のどれを遊ぶかを確認する
		if (GlobalGameData.Instance.IsWorkParamInt("Select_GamePack_Item"))
		{
			m_gpItemIndex = GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Item");
		}

		m_bOkiniiri = false;
		m_nOkiniiriIndex = 0;

			// お気に入りGamePack起動かを確認する
		if (GlobalGameData.Instance.IsWorkParamInt("Select_Favorite_Flag"))
		{
			// Any nonzero value turns on favorite mode.
			if (GlobalGameData.Instance.GetWorkParamInt("Select_Favorite_Flag") != 0)
			{
				// お気に入りGamePack起動
				m_bOkiniiri = true;
			}
		}

		if (m_bOkiniiri)
		{
			// 表示するお気に入りGamePackがあるかを確認する
			List<GlobalGameData.FavoriteItemData> fid = GlobalGameData.Instance.GetFavoriteList();

			if ((fid != null) && (fid.Count > 0))
			{
				// Stays -1 if the requested game is not among the favorites.
				m_nOkiniiriIndex = -1;

				for (int i = 0 ; i < fid.Count ; ++i)
				{
					// 現在表示してるGamePackと同じ種類のお気に入りGamePackを探す
					
					if (fid[i].gpType != m_gpt) continue;
					if (fid[i].itemIndex != m_gpItemIndex) continue;

					m_nOkiniiriIndex = i;
					break;
				}
			}
			else
			{
				// With favorite mode requested but no favorites stored, the screen falls back to
				// the trial pack, item 0.
				m_bOkiniiri = false;
				m_gpt = GamePackType.N0_otamesi;
				m_gpItemIndex = 0;
			}
		}
		
		m_gpd = GlobalGameData.Instance.GetGamePackData(m_gpt);

		// サウンドデータ作成
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Game/SoundData", typeof(GameObject)));
		// パネルの追加
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Game/GameUIPanel", typeof(GameObject)));
		// 切り替え演出用オブジェクト
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Game/ChangeGameAnchor", typeof(GameObject)));
		// ダイアログ
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogBase_Panel", typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogRecommend_Panel", typeof(GameObject)));

		// 背景画像用
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Game/ActionBGPanel", typeof(GameObject)));

		// InstantiateObject indexes line up with the order of the LoadObjectAsync calls above, so
		// 5 is ActionBGPanel; its instance stays inactive and serves as the template for
		// background clones.
		m_panelBG = InstantiateObject(5);
		m_sprBG = m_panelBG.transform.Find("back").GetComponent<UISprite>();
		m_panelBG.gameObject.SetActive(false);

		// StartCoroutine runs ChangeGameActionUpdate up to its first yield, so the flag is already
		// true when the loop below first checks it and OnLoad waits for the first game to load;
		// background true skips the switch sound and the transition effect.
		ChangeGameAction(m_gpt, m_gpItemIndex, true);

		while(isChangeGameAction)
		{
			yield return 0;
		}

		yield return 0;
	}

	//----------------------------------------------------------------------
	public override void OnSetup()
	{
		Debug.Log("GamePart:OnSetup()");

			// サウンドデータ作成
		GameObject sdgo = InstantiateObject(0);
		SoundData sd = sdgo.GetComponent<SoundData>();
		sd.SettingSoundData(eSoundPart.Part_0);

		GameObject uipgo = InstantiateObject(1);
		m_btnFavoriteEntry = uipgo.transform.Find("Panel/BtnFavoriteEntry/addPos").gameObject;
		m_btnFavoriteCancel = uipgo.transform.Find("Panel/BtnFavoriteCancel/addPos").gameObject;
		m_btnNextAction = uipgo.transform.Find("Panel/BtnNextAction").GetComponent<UIButton>();
		m_btnChange = uipgo.transform.Find("Panel/BtnChange").GetComponent<UIButton>();
		m_sprBG2 = uipgo.transform.Find("back").GetComponent<UISprite>();

		GamePackData gpd = GlobalGameData.Instance.GetGamePackData(m_gpt);
		// The backdrop takes the current item's colorGameBg, the same color a switch gives both
		// background sprites.
		m_sprBG2.color = gpd.item[m_gpItemIndex].colorGameBg;


		m_btnChange.isEnabled = true;

		if (m_bOkiniiri)
		{
			// 表示するものががなくなったらボタンを無効にする ( 一種類のみ表示時対応 )
			List<GlobalGameData.FavoriteItemData> fid = GlobalGameData.Instance.GetFavoriteList();
			
			// The condition amounts to exactly one favorite; with a single entry there is nothing
			// to cycle to, so the change button is turned off.
			if ((fid != null) && (fid.Count > 0) && (fid.Count <= 1))
			{
				m_btnChange.isEnabled = false;
			}
		}

		m_btnNextAction.gameObject.SetActive(false);

		// The favorite state of the current item decides which of the two favorite buttons is
		// placed at the origin.
		if (m_gpd.item[m_gpItemIndex].favoriteFlag)
		{
			m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
			m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		}
		else
		{
			m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
		}

		// 切り替え演出用オブジェクト
		GameObject cego = InstantiateObject(2);
		m_changeEffect = cego.GetComponent<EffectChangeGame>();

		// ダイアログ
		GameObject dgo = InstantiateObject(3);
		m_dlgBase = dgo.GetComponent<DialogYesNo>();
		// Both dialogs are initialized once here and reused for every message on this screen.
		m_dlgBase.Init();

		dgo = InstantiateObject(4);
		m_dlgRecommend = dgo.GetComponent<DialogRecommend>();
		m_dlgRecommend.Init();
	}

	//----------------------------------------------------------------------
	public override void OnDelete()
	{
		Debug.Log("GamePart:OnDelete()");

		if (m_actionList != null)
		{
			// The step expression leaves i unchanged, so each pass removes element 0 and the loop
			// ends when the list is empty.
			for(int i = 0; i < m_actionList.Count; --i, ++i)
			{
				ActionController actionOld = m_actionList[i];
				m_actionList.RemoveAt(i);
				actionOld.Clear();
				Destroy(actionOld);
			}
		}
	}

	//______________________________________________________________________
	// プライベート関数区

	//----------------------------------------------------------------------
	void Update()
	{
		// セットアップが完了したか確認
		if(IsSetup() == false)
		{
			return;
		}

		// Escape acts like the home button, which is looked up by name in the scene.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			StartCoroutine(OnButton(GameObject.Find("BtnHome")));
		}
	}
	

	//----------------------------------------------------------------------
	IEnumerator OnButton(GameObject trg)
	{
		// Dispatch is by the pressed object's name, so the case strings must match the object
		// names in the UI prefab.
		string trgName = trg.name;

		switch(trgName)
		{
			case "BtnHome":
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
				PartControl.Instance.nextPart(ePart.Title);
				break;

			case "BtnBack":
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
				PartControl.Instance.nextPart(ePart.GamePackList);
				break;

			case "BtnChange":
				GAnalytics.LogEvent_Click("Game", "Change");
				// Trial pack only: a persisted counter shared with BtnSelect rises on each press,
				// and at 5 it is saved as 0 and the popup opens instead of the switch, so the
				// fifth press shows the popup and the sixth counts as 1.
				if (m_gpt == GamePackType.N0_otamesi)
				{
					int pn = GlobalGameData.Instance.LoadPlayNumOtameshi();
					pn += 1;
					GlobalGameData.Instance.SavePlayNumOtameshi(pn);
					
					if (pn >= 5)
					{
						pn = 0;
						GlobalGameData.Instance.SavePlayNumOtameshi(pn);
						
						// おためしキャラクターで回数制限に達した場合
						StartCoroutine(OpenWebRecommend1(false));
					}
					else
					{
						OnButton_BtnChange();
					}
				}
				else
				{
					OnButton_BtnChange();
				}
				break;

			case "BtnSelect":
				if (m_gpt == GamePackType.N0_otamesi)
				{
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
					int pn = GlobalGameData.Instance.LoadPlayNumOtameshi();
					pn += 1;
					GlobalGameData.Instance.SavePlayNumOtameshi(pn);

					// Same counter rule as BtnChange; passing true makes the popup fall through to
					// the shop list instead of a switch.
					if (pn >= 5)
					{
						pn = 0;
						GlobalGameData.Instance.SavePlayNumOtameshi(pn);

						// おためしキャラクターで回数制限に達した場合
						StartCoroutine(OpenWebRecommend1(true));
					}
					else
					{
						// Shop_Back GameMain is what this screen passes as the return target to the
						// shop list.
						GlobalGameData.Instance.SetWorkParamInt("Shop_Back", (int)ePart.GameMain);
						GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)m_gpt);
						PartControl.Instance.nextPart(ePart.ShopList);
					}
				}
				else
				{
					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
					// The shop list is told to return to this screen and to show the current pack
					// type.
					GlobalGameData.Instance.SetWorkParamInt("Shop_Back", (int)ePart.GameMain);
					GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)m_gpt);
					PartControl.Instance.nextPart(ePart.ShopList);
				}
				break;
			
			case "BtnNextAction":
				{
					m_btnNextAction.gameObject.SetActive(false);

					// Asks for the pack and item already loaded, so the switch takes its restart
					// path and reinitializes the running controller.
					ChangeGameAction(m_gpt, m_gpItemIndex, false);
					break;
				}

			case "BtnFavoriteEntry":
				if (m_btnFavoriteEntry != null)
				{
					// Registration happens only while the stored count is below its maximum;
					// otherwise the failure message is shown unless the dialog is already open.
					if (GlobalGameData.Instance.GetFavoriteEntryNum() < GlobalGameData.Instance.GetFavoriteEntryNumMax())
					{
						SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
						
						m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
						m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
						GlobalGameData.Instance.SaveFavorite(m_gpt, m_gpItemIndex, true);

						m_btnChange.isEnabled = true;

						if (m_bOkiniiri)
						{
							// 表示するものががなくなったらボタンを無効にする ( 一種類のみ表示時対応 )
							List<GlobalGameData.FavoriteItemData> fid = GlobalGameData.Instance.GetFavoriteList();

							m_nOkiniiriIndex = -1;
							
							if ((fid != null) && (fid.Count > 0))
							{
								for (int i = 0 ; i < fid.Count ; ++i)
								{
									// 現在表示してるGamePackと同じ種類のお気に入りGamePackを探す
									
									if (fid[i].gpType != m_gpt) continue;
									if (fid[i].itemIndex != m_gpItemIndex) continue;

									m_nOkiniiriIndex = i;
									break;
								}
								
								// Turns the change button off when the list holds one entry and it
								// is the current game, since cycling would only return to the same
								// game.
								if ( (m_nOkiniiriIndex >= 0) 
								  && (fid[m_nOkiniiriIndex].gpType == m_gpt) 
								  && (fid[m_nOkiniiriIndex].itemIndex == m_gpItemIndex) 
								  && (fid.Count <= 1) )
								{
									m_btnChange.isEnabled = false;
								}
							}
						}
						
						m_dlgBase.messageID = 2030;	// お気に入りに追加しました
						m_dlgBase.buttonNum = 1;
						m_dlgBase.onExecution = (result) =>
						{
							return true;
						};

						yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgBase));
					}
					else
					{
						if (m_dlgBase.isOpen == false)
						{
							SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
							m_dlgBase.messageID = 2000;	// お気に入りに登録できませんでした
							m_dlgBase.buttonNum = 1;
							m_dlgBase.onExecution = (result) =>
							{
								return true;
							};

							yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgBase));
						}
					}
				}
				break;

			case "BtnFavoriteCancel":
				if (m_btnFavoriteCancel != null)
				{
					if (m_dlgBase.isOpen == false)
					{
						SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
						m_dlgBase.messageID = 2020;	// 削除しますか？
						// Two buttons: onExecution treats a result above 0 as confirmation, and
						// only then removes the favorite and swaps the buttons.
						m_dlgBase.buttonNum = 2;
						m_dlgBase.onExecution = (result) =>
						{
							if (result > 0)
							{
								m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
								m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
								GlobalGameData.Instance.SaveFavorite(m_gpt, m_gpItemIndex, false);

								m_btnChange.isEnabled = true;

								if (m_bOkiniiri)
								{
									// 表示するものががなくなったらボタンを無効にする ( 一種類のみ表示時対応 )
									List<GlobalGameData.FavoriteItemData> fid = GlobalGameData.Instance.GetFavoriteList();

									// If the current game is no longer in the list the index ends
									// at -1, and OnButton_BtnChange then steps through the current
									// pack instead.
									m_nOkiniiriIndex = -1;
									
									if ((fid != null) && (fid.Count > 0))
									{
										for (int i = 0 ; i < fid.Count ; ++i)
										{
											// 現在表示してるGamePackと同じ種類のお気に入りGamePackを探す
											
											if (fid[i].gpType != m_gpt) continue;
											if (fid[i].itemIndex != m_gpItemIndex) continue;

											m_nOkiniiriIndex = i;
											break;
										}
									}
								}
							}
							return true;
						};

						// Started on DialogControl rather than awaited, so this coroutine ends
						// while the dialog is still open and the removal runs later from
						// onExecution.
						DialogControl.Instance.StartCoroutine(DialogControl.Instance.openDialog(m_dlgBase));
					}
				}
				break;
		}

		yield return null;
	}
	
	// おためしキャラクターオープン・onLoadBegin1
	IEnumerator OpenWebRecommend1(bool selectFlag)
	{
		// If a web view is already open, nothing happens, including the deferred switch or shop
		// visit.
		if (WebViewController.Instance.isOpen == false)
		{
			GAnalytics.LogEvent_View("Game", "Otameshi Popup View");
			
			m_onLoadBegin1Flag = false;
			// The callback is registered before opening so a page load during the popup is seen by
			// WV_OnLoadBegin1.
			WebViewController.Instance.SetOnLoadBegin(WV_OnLoadBegin1);
			WebViewController.Instance.OpenWebView(UrlType.OtameshiPopup, 760, 570);
			
			yield return 0;
			
			// Polls each frame until the view closes, by the user or by WV_OnLoadBegin1.
			while(WebViewController.Instance.isOpen == true)
			{
				yield return 0;
			}
			
			yield return 0;


			// A false flag means no shop page was chosen, so the press that led here completes: a
			// switch when selectFlag is false, the shop list when true.
			if (m_onLoadBegin1Flag == false)
			{
				// 何も行動していないので続きの処理を行う
				if (selectFlag == false)
				{
					OnButton_BtnChange();
				}
				else
				{
					GlobalGameData.Instance.SetWorkParamInt("Shop_Back", (int)ePart.GameMain);
					GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)m_gpt);
					PartControl.Instance.nextPart(ePart.ShopList);
				}
			}
		}
	}

	public void WV_OnLoadBegin1(string url)
	{
		GamePackType selectPack = GamePackType.None;

		// Compares the loading URL with each pack's shop detail URL; packs without one are
		// skipped, and since the loop does not break, the last match in the list wins.
		List<GamePackData> gpdList = GlobalGameData.Instance.GetGamePackDataList(GlobalGameData.GPDList_SortType.ShopList);

		for (int i = 0 ; i < gpdList.Count ; ++i)
		{
			if (string.IsNullOrEmpty(gpdList[i].urlShopDetail) )
			{
				continue;
			}

			if (url.Equals(gpdList[i].urlShopDetail) )
			{
				selectPack = gpdList[i].packType;
			}
		}

		// A URL that matches no pack leaves the web view open and changes nothing.
		if (selectPack != GamePackType.None)
		{
			m_onLoadBegin1Flag = true;
			GAnalytics.LogEvent_Click("Game", "Otameshi Popup Click");
			
			// WVを閉じる
			WebViewController.Instance.CloseWebView();

			// ショップ詳細パートへ遷移
			GlobalGameData.Instance.SetWorkParamInt("Shop_Back", (int)ePart.Title);
			// Shop_Back was set to Title just above, so leaving the shop detail goes to the title
			// screen rather than back here.
			GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)selectPack);
			PartControl.Instance.nextPart(ePart.ShopDetail);
		}
    }

	//----------------------------------------------------------------------
	private void OnButton_BtnChange()
	{
		bool normalFlag = true;

		// In favorite mode the next game is the next favorite entry, wrapping to the start: with
		// three favorites and the current one at 2, the index becomes 3 and then 0.
		if (m_bOkiniiri)
		{
			// お気に入りGamePack起動時は違う処理
			List<GlobalGameData.FavoriteItemData> fid = GlobalGameData.Instance.GetFavoriteList();
			
			if ((fid != null) && (fid.Count > 0))
			{
				m_nOkiniiriIndex = -1;
				
				if ((fid != null) && (fid.Count > 0))
				{
					for (int i = 0 ; i < fid.Count ; ++i)
					{
						// 現在表示してるGamePackと同じ種類のお気に入りGamePackを探す
						
						if (fid[i].gpType != m_gpt) continue;
						if (fid[i].itemIndex != m_gpItemIndex) continue;

						m_nOkiniiriIndex = i;
						break;
					}
				}
				
				// If the current game is not in the list, normalFlag stays true and the normal
				// step below runs instead.
				if (m_nOkiniiriIndex >= 0)
				{
					++m_nOkiniiriIndex;
					if (m_nOkiniiriIndex >= fid.Count)
					{
						// 最後の要素なので最初に戻る
						m_nOkiniiriIndex = 0;
					}

					m_gpt = fid[m_nOkiniiriIndex].gpType;
					m_gpItemIndex = fid[m_nOkiniiriIndex].itemIndex;
					// お気に入りのボタン押下につき通常フラグをオフ
					normalFlag = false;
				}
			}
		}

		// The normal step leaves favorite mode and moves to the next item of the same pack,
		// wrapping: with 4 items, index 3 becomes 0.
		if (normalFlag == true)
		{
			// 通常の処理
			m_bOkiniiri = false;
			++m_gpItemIndex;
			
			if (m_gpItemIndex >= m_gpd.item.Length)
			{
				m_gpItemIndex = 0;
			}
		}

		ChangeGameAction(m_gpt, m_gpItemIndex, false);
	}

	//----------------------------------------------------------------------
	private bool IsRunGameAction()
	{
		// Only the first controller is checked; the result is false when the list is empty or it
		// has no action root.
		if(m_actionList.Count > 0)
		{
			ActionController action = m_actionList[0];

			if(action.actionRoot != null)
			{
				return action.actionRoot.isRunProcess;
			}
		}

		return false;
	}

	//----------------------------------------------------------------------
	private void ChangeGameAction(GamePackType type, int index, bool background)
	{
		// Returns at once; the switch runs as a coroutine and isChangeGameAction reports when it
		// has finished.
		StartCoroutine(ChangeGameActionUpdate(type, index, background));
	}

	protected bool isChangeGameAction
	{
		get{ return m_bChangeGameActionFlag; }
	}

	//----------------------------------------------------------------------
	private IEnumerator ChangeGameActionUpdate(GamePackType type, int index, bool background)
	{
		// 切り替え開始
		m_bChangeGameActionFlag = true;

			// 切り替え制御中のみ一時的に「入力」を停止する
		Input.enabled = false;

		// 切り替えている最中のボイスの音量を下げる
		float mvVoice = GlobalGameData.Instance.LoadSoundVolume(eSoundType.VOICE);
		// The stored voice volume is read first and set back at each of the three exits (restart,
		// load failure, new game); the voice master stays muted in between.
		SoundControl.Instance.SetMasterVolume(eSoundType.VOICE, 0);

		if(m_actionList.Count > 0)
		{
			// Memory is cleared only when a game is already loaded, followed by a 0.3 second
			// pause.
			yield return StartCoroutine(PartControl.Instance.ClearMemory(true));
			yield return new WaitForSeconds(0.3f);
		}

		if(m_actionList.Count > 0)
		{
			ActionController actionOld = m_actionList[0];

			if ((actionOld != null) && (actionOld.actionRoot != null))
			{
				// Same pack and item as the loaded controller: nothing is reloaded, and the
				// existing action root is reinitialized and run again.
				if ( (actionOld.gamePackType == type) && (actionOld.itemIndex == index) )
				{
					// 指定と同じデータなのでリスタートを行う
					// スロットが止まる前に切り替えを行われることを防ぐため、サウンドを停止しておきます
					SoundControl.Instance.Stop(eSoundType.BGM, eSoundPart.Part_0, 0.05f);
					SoundControl.Instance.Stop(eSoundType.BGM, eSoundPart.Part_1, 0.05f);
					SoundControl.Instance.Stop(eSoundType.SE, eSoundPart.Part_1, 0.05f);
					SoundControl.Instance.Stop(eSoundType.VOICE, eSoundPart.Part_1, 0.05f);

					m_gpt = type;
					m_gpItemIndex = index;
					m_gpd = GlobalGameData.Instance.GetGamePackData(m_gpt);

					// 現在のゲーム情報保存
					GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Type", (int)m_gpt);
					GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Item", m_gpItemIndex);
					
					if (m_gpd.item[m_gpItemIndex].favoriteFlag)
					{
						if (m_btnFavoriteEntry != null)
						{
							m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
						}
						if (m_btnFavoriteCancel != null)
						{
							m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
						}
					}
					else
					{
						if (m_btnFavoriteEntry != null)
						{
							m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
						}
						if (m_btnFavoriteCancel != null)
						{
							m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
						}
					}

					SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_0, eSoundID.ID_0);

					actionOld.actionRoot.gameObject.SetActive(true);
					// Random.Range with int arguments excludes the maximum, so the start step is 0
					// through stepListMax minus 1.
					actionOld.actionRoot.Init(Random.Range(0, actionOld.actionRoot.stepListMax));

					// 入力再開
					Input.enabled = true;

					// 切り替え終了
					m_bChangeGameActionFlag = false;
					
					while (IsSetup()==false)
					{
						yield return 0;
					}

					// The Part 1 sound channels are stopped only after setup, right before the
					// action runs again.
					SoundControl.Instance.Stop(eSoundType.BGM, eSoundPart.Part_1);
					SoundControl.Instance.Stop(eSoundType.SE, eSoundPart.Part_1);
					SoundControl.Instance.Stop(eSoundType.VOICE, eSoundPart.Part_1);

					actionOld.actionRoot.StartRunProcess();
					SoundControl.Instance.SetMasterVolume(eSoundType.VOICE, mvVoice);

					yield break;
				}
			}
		}

		GamePackData gpd = GlobalGameData.Instance.GetGamePackData(type);

		if (m_sprBG != null)
		{
			m_sprBG.color = gpd.item[index].colorGameBg;
		}

		if (m_sprBG2 != null)
		{
			m_sprBG2.color = gpd.item[index].colorGameBg;
		}

		// The new controller lives on a fresh child object of this part, so destroying that object
		// removes it.
		GameObject go = new GameObject();
		Utility.ChgTransformParent(go, gameObject);

		ActionController ac = go.AddComponent<ActionController>();
		ac.Init(type, index);
		// The switch sound is skipped on background loads, and also when the quick download check
		// is true and the item does not ask to show loading.
		if (background == false)
		{
			// バックグラウンド中は切り替えの効果音を再生しない
			if ((ac.IsQuickDownLoad() == false) || (gpd.item[index].showLoading == true))
			{
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			}
		}
		yield return StartCoroutine(ac.LoadGameAction(type, index, true));

		// A null action root after loading means the load failed; the screen shows an error and
		// returns to the pack list.
		if (ac.actionRoot == null)
		{
			// ロード失敗
			Destroy(go);

			// 入力再開
			Input.enabled = true;

			// 切り替え終了
			m_bChangeGameActionFlag = false;

			while (IsSetup()==false)
			{
				yield return 0;
			}
			
			// ロード失敗しているので描画できず、暗幕が表示されている ( サウンドのみ処理を通す )
			SoundControl.Instance.SetMasterVolume(eSoundType.VOICE, mvVoice);

			// 他のダイアログが完了するまで待機する
			while (m_dlgBase.isOpen == true)
			{
				yield return 0;
			}
			yield return 0;

			// Waiting for any open dialog first lets the error message reuse m_dlgBase without
			// replacing one in use.
			if (m_dlgBase.isOpen == false)
			{
				m_dlgBase.messageID = 2010;	// データの読み込みに失敗しました。時間をおいて再度お試し下さい。
				m_dlgBase.buttonNum = 1;
				m_dlgBase.onExecution = (result) =>
				{
					return true;
				};

				yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgBase));
			}
			yield return 0;

			while (m_dlgBase.isOpen == true)
			{
				yield return 0;
			}
			yield return 0;

			 PartControl.Instance.nextPart(ePart.GamePackList);
			yield break;
		}

		if (m_sprBG != null)
		{
			// The template carries the color set above; the clone is attached under the new action
			// root and made visible.
			GameObject goBG = Instantiate(m_panelBG) as GameObject;
			Utility.setParent(goBG, ac.actionRoot.transform, false);
			goBG.SetActive(true);
		}

		bool bEffect = false;
		// The transition needs an old game to replace and is skipped on background loads; the new
		// root is initialized here so it is already running during the effect.
		if((m_changeEffect != null) && (m_actionList.Count > 0) && (background == false))
		{
			bEffect = true;

			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_0, eSoundID.ID_0);

			if (m_sprBG2 != null)
			{
				m_sprBG2.gameObject.SetActive(false);
			}

			ActionController acOld = m_actionList[0];

			ac.actionRoot.gameObject.SetActive(true);
			ac.actionRoot.Init(Random.Range(0, ac.actionRoot.stepListMax));
			StartCoroutine(m_changeEffect.ChangeGame(acOld.actionRoot, ac.actionRoot));

			while(m_changeEffect.isChange)
			{
				yield return null;
			}

			yield return null;
		}


		if(m_actionList.Count > 0)
		{
			ActionController actionOld = m_actionList[0];

			m_actionList.RemoveAt(0);
			// Clear receives true when the pack type changes and false when only the item differs.
			actionOld.Clear(actionOld.gamePackType != ac.gamePackType);
			Destroy(actionOld);
			yield return null;
		}

		// State changes only after the new controller loaded and the old one was destroyed; the
		// work parameters let OnLoad pick the same game on a later visit.
		m_gpt = type;
		m_gpItemIndex = index;
		m_gpd = GlobalGameData.Instance.GetGamePackData(m_gpt);

		// 現在のゲーム情報保存
		GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Type", (int)m_gpt);
		GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Item", m_gpItemIndex);
		
		if (m_gpd.item[m_gpItemIndex].favoriteFlag)
		{
			if (m_btnFavoriteEntry != null)
			{
				m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
			}
			if (m_btnFavoriteCancel != null)
			{
				m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			}
		}
		else
		{
			if (m_btnFavoriteEntry != null)
			{
				m_btnFavoriteEntry.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			}
			if (m_btnFavoriteCancel != null)
			{
				m_btnFavoriteCancel.transform.localPosition = new Vector3( 0.0f, 1000.0f, 0.0f );
			}
		}

		// From here the new controller is element 0, the one later switches restart, clear or
		// replace.
		m_actionList.Add(ac);

		// Without the effect the new root is initialized here; with it, the root was initialized
		// before the transition.
		if (bEffect == false)
		{
			ac.actionRoot.gameObject.SetActive(true);
			ac.actionRoot.Init(Random.Range(0, ac.actionRoot.stepListMax));
		}

		// 入力再開
		Input.enabled = true;

		// 切り替え終了
		m_bChangeGameActionFlag = false;

		// OnLoad polls the switch flag, so input and the flag are released before this wait for
		// IsSetup.
		while (IsSetup()==false)
		{
			yield return 0;
		}

		yield return 0;

		SoundControl.Instance.Stop(eSoundType.BGM, eSoundPart.Part_1);
		SoundControl.Instance.Stop(eSoundType.SE, eSoundPart.Part_1);
		SoundControl.Instance.Stop(eSoundType.VOICE, eSoundPart.Part_1);

		yield return 0;

		// The action starts only after setup and after the Part 1 sound channels are stopped.
		ac.actionRoot.StartRunProcess();
		SoundControl.Instance.SetMasterVolume(eSoundType.VOICE, mvVoice);
	}
}
