//----------------------------------------------------------------------------
/**
 *	@file		GamePackListPart.cs
 *	@brief		ゲーム一覧シーン
*/
//-----------------------------------------------------------------------------
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲーム一覧シーンを表すクラスです。
/// </summary>
public class GamePackListPart : PartBase
{
	// 各オブジェクト
	GamePackListRoot							m_gplr;		// GamePackListRoot
	/// <summary>
	/// One dialog object serves every "no favorites" message; OnButton checks its isOpen flag, so a
	/// press while it is showing does nothing.
	/// </summary>
	DialogYesNo									m_dlgBase;	// DialogYesNo

	/// <summary>
	/// Called when [load].
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator OnLoad()
	{
		Debug.Log("GamePackListPart:OnLoad()");
		// Each load is awaited before the next begins, so the three prefabs load one after another
		// in this order; OnSetup later builds its objects through InstantiateObject.
		yield return StartCoroutine(LoadObjectAsync("Prefabs/GamePackList/SoundData"				, typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/GamePackList/GamePackListUIPanel"		, typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogBase_Panel"				, typeof(GameObject)));
		yield return null;
	}

	/// <summary>
	/// Called when [setup].
	/// </summary>
	public override void OnSetup()
	{
		Debug.Log("GamePackListPart:OnSetup()");

		// 共通部分生成
		GameObject							obj;
		SoundData							sd;
		// サウンドデータ
		obj									= InstantiateObject((int)IDParts.SOUND);
		sd									= obj.GetComponent<SoundData>();
		sd.SettingSoundData(eSoundPart.Part_0);

		// GamePackListRoot
		obj									= InstantiateObject((int)IDParts.PANEL);
		m_gplr								= obj.GetComponent<GamePackListRoot>();
		// packList is filled with every pack, using the GamePackAllList sort, before Init is
		// called.
		m_gplr.packList						= GlobalGameData.Instance.GetGamePackDataList(GlobalGameData.GPDList_SortType.GamePackAllList);
		m_gplr.Init();

		// DialogYesNo
		obj									= InstantiateObject((int)IDParts.DIALOG);
		m_dlgBase							= obj.GetComponent<DialogYesNo>();
		m_dlgBase.Init();

		// BGM
		if( ! SoundControl.Instance.IsPlay_SoundID( eSoundType.BGM , eSoundPart.Part_Common , eSoundID.ID_0 ) )
		{
			// BGM ID_0 of the common part starts only when it is not already playing, so entering
			// this scene while it plays does not restart it.
			SoundControl.Instance.Play( eSoundType.BGM , eSoundPart.Part_Common , eSoundID.ID_0  );
		}
	}

	/// <summary>
	///  シーン終了時処理
	/// </summary>
	public override void OnDelete()
	{
		Debug.Log("GamePackListPart:OnDelete()");
	}

	// Update is called once per frame
	void Update()
	{
		// Until setup has finished, m_gplr and m_dlgBase are unassigned, so input is ignored.
		if (! IsSetup())
			return;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape takes the same path as a tap on the home button: the scene object named
			// BtnHome is looked up and handed to OnButton, which dispatches on its name.
			GameObject		backhome = GameObject.Find("BtnHome");
			StartCoroutine(OnButton(backhome));
			return;
		}
	}

	// 各ボタン処理
	private IEnumerator OnButton(GameObject trg)
	{
		// 戻るボタンはスキップ処理

		// "BtnHome" と おきにいりボタンだけは特別処理が必要
		switch (trg.name)
		{
			// Dispatch is by the tapped object's name; any name not listed here falls to the
			// default case and is treated as a game pack button.
			case	"BtnHome"	:		// HOME
					// SE
					SoundControl.Instance.Play( eSoundType.SE , eSoundPart.Part_Common , eSoundID.ID_1 );

					// 次のシーンへ
					PartControl.Instance.nextPart( ePart.Title );
					break;
			case	"BtnFavoriteON"	:		// おきにいりボタンON
					{
						// Only the first favorite (kPos 0) is launched; with a null or empty list
						// the press does nothing beyond the final yield.
						var		fidList = GlobalGameData.Instance.GetFavoriteList();
						if (fidList != null && fidList.Count > 0)
						{
							// SE
							SoundControl.Instance.Play( eSoundType.SE , eSoundPart.Part_Common , eSoundID.ID_0 );

							int kPos = 0;
							GAnalytics.LogEvent_Click("Select", "List Okiniri");
							// Select_Favorite_Flag is 1 here and 0 in the default case, which
							// keeps a favorite start apart from a pack start.
							GlobalGameData.Instance.SetWorkParamInt("Select_Favorite_Flag", 1);
							GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Type", (int)fidList[kPos].gpType);
							GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Item", fidList[kPos].itemIndex);
							PartControl.Instance.nextPart(ePart.GameMain);
						}
					}
					break;
			case	"BtnFavoriteOFF"	:		// おきにいりボタンOFF
					// The dialog is opened only when it is not already open, and this coroutine
					// waits for openDialog to finish; the callback returns true for any result.
					if (! m_dlgBase.isOpen)
					{
						// SE
						SoundControl.Instance.Play( eSoundType.SE , eSoundPart.Part_Common , eSoundID.ID_1 );

						// 無いよ
						m_dlgBase.messageID			= 2050;
						m_dlgBase.buttonNum			= 1;
						m_dlgBase.onExecution		= delegate( int result ){ return true; };
						yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgBase));
					}
					break;
			case	"BtnL"	:		// LBTN
					// Page presses are ignored while a page move is running, so a move never
					// starts on top of another; -1 moves back one page and 1 moves forward.
					if (! m_gplr.IsMovePage())
					{
						// SE
						SoundControl.Instance.Play( eSoundType.SE , eSoundPart.Part_Common , eSoundID.ID_1 );

						m_gplr.MovePage(-1);
					}
					break;
			case	"BtnR"	:		// RBTN
					if (! m_gplr.IsMovePage())
					{
						// SE
						SoundControl.Instance.Play( eSoundType.SE , eSoundPart.Part_Common , eSoundID.ID_1 );
						
						m_gplr.MovePage( 1);
					}
					break;
			default:
					{
						// 詳細へ
						var			gptype = m_gplr.GetBtnPackType(trg.name);
						var			gpd = GlobalGameData.Instance.GetGamePackData(gptype);

						// SE
						SoundControl.Instance.Play( eSoundType.SE , eSoundPart.Part_Common , eSoundID.ID_0 );
						GAnalytics.LogEvent_Click(GAnalytics.ClickType.GCL, gptype);

						// Unlocked packs start a random item in the range 0 to item.Length-1.
						// Locked packs go to the shop, and "Shop_Back" GamePackList records the
						// screen to return to.
						if (gpd.chargeFlag)
						{
							// ゲームスタートへ
							GlobalGameData.Instance.SetWorkParamInt("Select_Favorite_Flag", 0);
							GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Type", (int)gptype);
							var			itemIndex = UnityEngine.Random.Range(0, gpd.item.Length);
							GlobalGameData.Instance.SetWorkParamInt("Select_GamePack_Item", itemIndex);

							PartControl.Instance.nextPart(ePart.GameMain);
						}
						else
						{
							// ショップへ
							GlobalGameData.Instance.SetWorkParamInt("Shop_Back", (int)ePart.GamePackList);
							GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)gptype);
							PartControl.Instance.nextPart(ePart.ShopList);
						}
					}
					break;
		}

		yield return null;
	}
}
