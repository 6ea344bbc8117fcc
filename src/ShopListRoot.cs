/*
 * Drives a horizontally swiped shop carousel that shows one pack page in the center, with its
 * neighbours parked left and right and wrapping around the end of m_packList. Callers set packList
 * and startPack, then call Init. UpdateShopList, SetupShowObject and the L2/R2 variants fill the
 * three slot arrays from pack data, using assets loaded through the local Resources cache. A page
 * turn comes either from Update, which eases the scroll panel after a drag is released, or from
 * MovePage, which animates the slots directly. Both rotate the slot arrays and rebuild around the
 * new m_pageIndex, while m_IsMovePage tells UpdateShopList and callers that a turn is in progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//パック一覧ページ
public class ShopListRoot : MonoBehaviour {
	//============================
	//定数の宣言
	//============================
	//価格スプライト名
	private const string m_strPriceNumSprName = "shoplist_con_";
	/// <summary>
	/// Buy button sprite for every mark except Sale; SetupShowObject swaps in the sale sprite below
	/// for Sale packs.
	/// </summary>
	private const string m_strPriceBtnSprName_Def = "shoplist_button02";
	private const string m_strPriceBtnSprName_Sale = "shoplist_con_arrow";

	//============================
	//変数の宣言
	//============================
	//ScrollViewのパネル
	[SerializeField]
	private UIPanel m_scrollview;

	//DragScrollViewのオブジェクト
	[SerializeField]
	private UIDragScrollView m_dragScroll;

	//SpringPanelのオブジェクト
	[SerializeField]
	private SpringPanel m_springPanel;

	//ページ移動サイズ
	[SerializeField]
	private float m_pageMoveX;

	//パック一覧データ
	[SerializeField]
	private PageSprData[] m_pageC;

	/// <summary>
	/// Center, left and right slots each hold one layout per GpIndexToPgIndex result, and only the
	/// matching one is active. After each page turn the elements are rotated between the three
	/// arrays, so a PageSprData moves from slot to slot instead of being rebuilt. The copies go
	/// element by element, so the arrays need equal lengths.
	/// </summary>
	[SerializeField]
	private PageSprData[] m_pageL;
	[SerializeField]
	private PageSprData[] m_pageR;

	//ページ移動ボタン
	[SerializeField]
	private UIButton m_btnL;
	[SerializeField]
	private UIButton m_btnR;

	//ページマーク
	[SerializeField]
	private PageMarkRoot m_pageMark;

	//現在のページ数
	private GamePackType m_startPackType;
	/// <summary>
	/// Index into m_packList of the pack in the center slot; kept in [0, m_pageMax) by wrapping in
	/// Update and OnMovePage and by clamping in UpdateShopList.
	/// </summary>
	private int m_pageIndex;
	/// <summary>
	/// Set while a swipe ease or OnMovePage is running; UpdateShopList ignores non-forced calls
	/// while it is set.
	/// </summary>
	private bool m_IsMovePage;

	//パックボタンを動かすコルーチン
	private Coroutine m_ctBtnAnimScale;

	//パック情報リスト
	private List<GamePackData> m_packList = new List<GamePackData>();
	/// <summary>
	/// Pack count copied in Init and used as the modulus when wrapping page indexes; it is not
	/// refreshed when packList is reassigned.
	/// </summary>
	private int m_pageMax = 1;

	/// <summary>
	/// Loaded assets keyed by the name after PartBase.ChgObjectNameLanguage; filled by the loaders
	/// below and emptied by ClearLoadObject_UnRegistered.
	/// </summary>
	protected Dictionary<string, UnityEngine.Object> m_UnRegisteredObjects = new Dictionary<string, UnityEngine.Object>();

	//============================
	//プロパティ
	//============================
	//パックをセットアップする
	public List<GamePackData> packList{
		set{
			// Only stores the list; nothing is rebuilt until Init runs.
			m_packList = value;
		}
	}

	public GamePackType startPack{
		set{
			// Pack type Init searches for to choose the first center page.
			m_startPackType = value;
		}
	}

	//ゲームパックのIndexをページPageのIndexに変換
	private int GpIndexToPgIndex( int gpIndex ){
		// Chooses the layout in each slot array by item count: 5 items gives 0, 8 gives 2, 7 gives
		// 3, and any other count, say 6, falls back to 1. Every slot array needs an entry at each
		// index this can return.
		int ret = 1;
		if( m_packList[gpIndex].item.Length == 5 )
		{
			ret = 0;
		}
		else if( m_packList[gpIndex].item.Length == 8 )
		{
			ret = 2;
		}
		else if( m_packList[gpIndex].item.Length == 7 )
		{
			ret = 3;
		}
		return ret;
	}

	//取得したパックに開始するパックを確認して、コンテンツをセットアップする
	public void Init(){
		m_IsMovePage = false;

		//取得したパックの中で開始するパックを探します
		//なければ0番目に開始
		m_pageIndex = 0;
		// Takes the first non-null pack whose type matches startPack; with no match the carousel
		// opens at index 0.
		for( int i=0; i<m_packList.Count; i++){
			if( m_packList[i] == null ) continue;
			if( m_packList[i].packType != m_startPackType ) continue;
			m_pageIndex = i;
			break;
		}

		//ページマークセットアップ
		m_pageMax = m_packList.Count;
		// m_pageMax is the whole list length, null entries included.
		m_pageMark.Setup( m_pageMax );

		// Forced, so the first build happens even if an earlier turn left m_IsMovePage set.
		UpdateShopList(true);
	}

	//パックをセットアップする
	public void UpdateShopList( bool forceFlag ){
		// A non-forced refresh is dropped mid-turn so it cannot rebuild the slots while Update or
		// OnMovePage is moving them.
		if( m_IsMovePage && !forceFlag ) return;

		// Empties background frames and atlas links in all three slots before rebuilding; Unity
		// carries out Destroy at the end of the frame.
		ClearObject( 0 );
		ClearObject( -1 );
		ClearObject( 1 );

		//ページ数の最大数 最小数を調整
		if( m_pageIndex >= m_pageMax ) m_pageIndex = m_pageMax-1;
		if( m_pageIndex <= 0 ) m_pageIndex = 0;

		//ページマーク更新
		m_pageMark.markIndex = m_pageIndex;

		SetupShowObject( m_pageIndex );

		//パックボタンを動かすコルーチン
		if( m_ctBtnAnimScale != null ){
			// Any running button animation is stopped so only one runs; a new one starts only for
			// charge packs.
			StopCoroutine( m_ctBtnAnimScale );
			m_ctBtnAnimScale = null;
		}

		if( m_packList[m_pageIndex].chargeFlag ) m_ctBtnAnimScale = StartCoroutine( BtnAnimScale() );

		m_btnL.gameObject.SetActive( true );
		m_btnR.gameObject.SetActive( true );
	}
	/// <summary>
	/// Rebuilds all three slots around gpIndex with wrapped neighbours: with four packs and gpIndex
	/// 0 the left slot shows pack 3 and the right pack 1; with one pack all three show pack 0.
	/// </summary>
	private void SetupShowObject( int gpIndex ){
		int gpIndexL = gpIndex - 1;
		if( gpIndexL < 0 ) gpIndexL = m_packList.Count - 1;

		int gpIndexR = gpIndex + 1;
		if( gpIndexR >= m_packList.Count ) gpIndexR = 0;

		int pgIndex = GpIndexToPgIndex( gpIndex );
		int pgIndexL = GpIndexToPgIndex( gpIndexL );
		int pgIndexR = GpIndexToPgIndex( gpIndexR );

		//画像情報
		LoadObject_UnRegistered( m_packList[gpIndex].uiAtlasPath, typeof(GameObject));
		UnityEngine.Object sourceObj = GetLoadObject_UnRegistered( m_packList[gpIndex].uiAtlasPath );
		UIAtlas uiAtlas = ((GameObject)sourceObj).GetComponent<UIAtlas>();
		LoadObject_UnRegistered( m_packList[gpIndex].packNameFrame, typeof(GameObject));
		GameObject bgFrame = MonoBehaviour.Instantiate(
			(GameObject)GetLoadObject_UnRegistered( m_packList[gpIndex].packNameFrame )
		) as GameObject;

		LoadObject_UnRegistered( m_packList[gpIndexL].uiAtlasPath, typeof(GameObject));
		sourceObj = GetLoadObject_UnRegistered( m_packList[gpIndexL].uiAtlasPath );
		UIAtlas uiAtlasL = ((GameObject)sourceObj).GetComponent<UIAtlas>();
		LoadObject_UnRegistered( m_packList[gpIndexL].packNameFrame, typeof(GameObject));
		GameObject bgFrameL = MonoBehaviour.Instantiate(
			(GameObject)GetLoadObject_UnRegistered( m_packList[gpIndexL].packNameFrame )
		) as GameObject;

		LoadObject_UnRegistered( m_packList[gpIndexR].uiAtlasPath, typeof(GameObject));
		sourceObj = GetLoadObject_UnRegistered( m_packList[gpIndexR].uiAtlasPath );
		UIAtlas uiAtlasR = ((GameObject)sourceObj).GetComponent<UIAtlas>();
		LoadObject_UnRegistered( m_packList[gpIndexR].packNameFrame, typeof(GameObject));
		GameObject bgFrameR = MonoBehaviour.Instantiate(
			(GameObject)GetLoadObject_UnRegistered( m_packList[gpIndexR].packNameFrame )
		) as GameObject;

		// Each slot uses the layout that fits its own pack, so the three slots may use different
		// layout indexes.
		SetupShowObject( gpIndex, m_pageC[pgIndex], uiAtlas, bgFrame );
		SetupShowObject( gpIndexL, m_pageL[pgIndexL], uiAtlasL, bgFrameL );
		SetupShowObject( gpIndexR, m_pageR[pgIndexR], uiAtlasR, bgFrameR );

		//左右だけ前にしておく
		int ci = GpIndexToPgIndex( gpIndex );
		for( int i=0; i<m_pageC.Length; i++ ){
			if( i != ci ){
				m_pageC[i].goRoot.SetActive( false );
				continue;
			}
			m_pageC[i].goRoot.SetActive( true );
		}

		//位置も揃える
		for( int i=0; i<m_pageC.Length; i++ ){
			m_pageC[i].goRoot.transform.localPosition = new Vector3( 0.0f, m_pageC[i].goRoot.transform.localPosition.y, m_pageC[i].goRoot.transform.localPosition.z );
		}

		//左右だけ前にしておく
		int li = GpIndexToPgIndex( gpIndexL );
		for( int i=0; i<m_pageL.Length; i++ ){
			if( i != li ){
				m_pageL[i].goRoot.SetActive( false );
				continue;
			}
			m_pageL[i].goRoot.SetActive( true );
		}

		//位置も揃える
		for( int i=0; i<m_pageL.Length; i++ ){
			m_pageL[i].goRoot.transform.localPosition = new Vector3( -m_pageMoveX, m_pageL[i].goRoot.transform.localPosition.y, m_pageL[i].goRoot.transform.localPosition.z );
		}

		//左右だけ前にしておく
		int ri = GpIndexToPgIndex( gpIndexR );
		for( int i=0; i<m_pageR.Length; i++ ){
			if( i != ri ){
				m_pageR[i].goRoot.SetActive( false );
				continue;
			}
			m_pageR[i].goRoot.SetActive( true );
		}

		//位置も揃える
		for( int i=0; i<m_pageR.Length; i++ ){
			m_pageR[i].goRoot.transform.localPosition = new Vector3( m_pageMoveX, m_pageR[i].goRoot.transform.localPosition.y, m_pageR[i].goRoot.transform.localPosition.z );
		}
	}
	/// <summary>
	/// Fills the right slot with the pack two steps lower and parks it at -2 × m_pageMoveX, beyond
	/// the left neighbour, so during a turn to a lower index it can slide in as the next left page.
	/// Index 0 with 3 packs gives -2 + 3 = 1. Callers clear the right slot first; the returned
	/// layout index lets them follow the PageSprData used.
	/// </summary>
	private int SetupShowObjectL2( int gpIndex ){
		int gpIndexL2 = gpIndex - 2;
		while( gpIndexL2 < 0 ) gpIndexL2 += m_packList.Count;

		int pgIndexL2 = GpIndexToPgIndex( gpIndexL2 );

		//画像情報
		LoadObject_UnRegistered( m_packList[gpIndexL2].uiAtlasPath, typeof(GameObject));
		UnityEngine.Object sourceObj = GetLoadObject_UnRegistered( m_packList[gpIndexL2].uiAtlasPath );
		UIAtlas uiAtlasL2 = ((GameObject)sourceObj).GetComponent<UIAtlas>();
		LoadObject_UnRegistered( m_packList[gpIndexL2].packNameFrame, typeof(GameObject));
		GameObject bgFrameL2 = MonoBehaviour.Instantiate(
			(GameObject)GetLoadObject_UnRegistered( m_packList[gpIndexL2].packNameFrame )
		) as GameObject;

		SetupShowObject( gpIndexL2, m_pageR[pgIndexL2], uiAtlasL2, bgFrameL2 );

		//左右だけ前にしておく
		int index = GpIndexToPgIndex( gpIndexL2 );
		for( int i=0; i<m_pageR.Length; i++ ){
			if( i != index ){
				m_pageR[i].goRoot.SetActive( false );
				continue;
			}
			m_pageR[i].goRoot.SetActive( true );
		}

		//位置も揃える
		for( int i=0; i<m_pageR.Length; i++ ){
			m_pageR[i].goRoot.transform.localPosition = new Vector3( -m_pageMoveX * 2.0f, m_pageR[i].goRoot.transform.localPosition.y, m_pageR[i].goRoot.transform.localPosition.z );
		}

		return pgIndexL2;
	}
	/// <summary>
	/// Mirror of SetupShowObjectL2: the pack two steps higher goes into the left slot, parked at +2
	/// × m_pageMoveX. Index 2 with 3 packs gives 4 - 3 = 1.
	/// </summary>
	private int SetupShowObjectR2( int gpIndex ){
		int gpIndexR2 = gpIndex + 2;
		while( gpIndexR2 >= m_packList.Count ) gpIndexR2 -= m_packList.Count;

		int pgIndexR2 = GpIndexToPgIndex( gpIndexR2 );

		//画像情報
		LoadObject_UnRegistered( m_packList[gpIndexR2].uiAtlasPath, typeof(GameObject));
		UnityEngine.Object sourceObj = GetLoadObject_UnRegistered( m_packList[gpIndexR2].uiAtlasPath );
		UIAtlas uiAtlasR2 = ((GameObject)sourceObj).GetComponent<UIAtlas>();
		LoadObject_UnRegistered( m_packList[gpIndexR2].packNameFrame, typeof(GameObject));
		GameObject bgFrameR2 = MonoBehaviour.Instantiate(
			(GameObject)GetLoadObject_UnRegistered( m_packList[gpIndexR2].packNameFrame )
		) as GameObject;

		SetupShowObject( gpIndexR2, m_pageL[pgIndexR2], uiAtlasR2, bgFrameR2 );

		//左右だけ前にしておく
		int index = GpIndexToPgIndex( gpIndexR2 );
		for( int i=0; i<m_pageL.Length; i++ ){
			if( i != index ){
				m_pageL[i].goRoot.SetActive( false );
				continue;
			}
			m_pageL[i].goRoot.SetActive( true );
		}

		//位置も揃える
		for( int i=0; i<m_pageL.Length; i++ ){
			m_pageL[i].goRoot.transform.localPosition = new Vector3( m_pageMoveX * 2.0f, m_pageL[i].goRoot.transform.localPosition.y, m_pageL[i].goRoot.transform.localPosition.z );
		}

		return pgIndexR2;
	}
	/// <summary>
	/// Fills one layout from pack gpIndex. Non-charge packs show the mark from GetGamePackMark at
	/// local time, buy and detail buttons, a price and disabled item buttons. Charge packs hide
	/// marks, buy and detail, show sprText2 and enable their item buttons.
	/// </summary>
	private void SetupShowObject( int gpIndex, PageSprData page, UIAtlas uiAtlas, GameObject bgFrame ){
		System.DateTime now = System.DateTime.Now;

		//背景
		Utility.setParent( bgFrame, page.goBgRoot.transform,false );
		// One frame later removes whatever else sits under the background root, such as a frame
		// added by an earlier call that did not clear first.
		StartCoroutine( ClearBgObject( page, bgFrame ) );

		if( !m_packList[gpIndex].chargeFlag ){
			//New Saleマーク
			GamePackMarkType newSaleType = m_packList[gpIndex].GetGamePackMark( now );
			switch( newSaleType ){
			case GamePackMarkType.None:
				page.sprNewMark.gameObject.SetActive( false );
				page.goSaleMark.SetActive( false );
				break;
			case GamePackMarkType.New:
				page.sprNewMark.gameObject.SetActive( true );
				page.goSaleMark.SetActive( false );
				break;
			case GamePackMarkType.Sale:
				page.sprNewMark.gameObject.SetActive( false );
				// The sale mark and its end month and day show only when chargeSaleEnd is valid;
				// otherwise a Sale pack shows no mark, though its price still uses the sale
				// layout.
				if( m_packList[gpIndex].chargeSaleEnd.IsValid() ){
					page.goSaleMark.SetActive( true );
					SetupPrice( m_packList[gpIndex].chargeSaleEnd.datetime.Month, page.saleMonth );
					SetupPrice( m_packList[gpIndex].chargeSaleEnd.datetime.Day, page.saleDay );
				}else{
					page.goSaleMark.SetActive( false );
				}
				break;
			case GamePackMarkType.Limit:
				page.sprNewMark.gameObject.SetActive( false );
				page.goSaleMark.SetActive( false );
				break;
			}

			//テキスト2
			page.sprText2.gameObject.SetActive( false );

			//ボタン
			page.btnBuy.gameObject.SetActive( true );
			// Sale packs show two numbers: priceNum gets chargeSalePrice and priceSaleNum gets
			// chargePrice.
			if( newSaleType == GamePackMarkType.Sale ){
				page.sprBuy.spriteName = m_strPriceBtnSprName_Sale;

				//通常
				page.goPriceNormal.SetActive( false );

				//セール
				page.goPrice.SetActive( true );
				page.goPriceSale.SetActive( true );
				SetupPrice( m_packList[gpIndex].chargeSalePrice, page.priceNum );
				SetupPrice( m_packList[gpIndex].chargePrice, page.priceSaleNum );
			}else{
				page.sprBuy.spriteName = m_strPriceBtnSprName_Def;

				//通常
				page.goPriceNormal.SetActive( true );

				//セール
				page.goPrice.SetActive( false );
				page.goPriceSale.SetActive( false );
				SetupPrice( m_packList[gpIndex].chargePrice, page.priceNormalNum );
			}

			//詳細ボタン
			page.btnDetail.gameObject.SetActive( true );

			//商品ボタン
			for( int c=0; c<page.btnItem.Length; c++ ){
				// Buttons past the pack's item count are hidden; with 5 items and 8 buttons,
				// buttons 5 to 7 are disabled and hidden.
				if( c >= m_packList[gpIndex].item.Length ){
					page.btnItem[c].isEnabled = false;
					page.btnItem[c].gameObject.SetActive( false );
				}else{
					//商品ボタン
					string iconPath = m_packList[gpIndex].item[c].packDetailIconSprName;
					//商品ボタン(OFF画像)
					if(!String.IsNullOrEmpty(m_packList[gpIndex].item[c].packDetailOffIconSprName)){
						iconPath = m_packList[gpIndex].item[c].packDetailOffIconSprName;
					}
					page.btnItem[c].isEnabled = false;
					page.btnItem[c].gameObject.SetActive( true );
					page.btnItem[c].normalSprite = iconPath;

					//商品画像
					page.btnSprItem[c].atlas = uiAtlas;
					page.btnSprItem[c].spriteName = iconPath;
					page.btnSprItem[c].MakePixelPerfect();
				}
			}
		}else{
			//New Saleマーク
			page.sprNewMark.gameObject.SetActive( false );
			page.goSaleMark.SetActive( false );

			//テキスト2
			page.sprText2.gameObject.SetActive( true );

			//ボタン
			page.btnBuy.gameObject.SetActive( false );

			//詳細ボタン
			page.btnDetail.gameObject.SetActive( false );

			//商品ボタン
			for( int c=0; c<page.btnItem.Length; c++ ){
				// Same hiding rule, but charge pack items are enabled and always use their normal
				// icon.
				if( c >= m_packList[gpIndex].item.Length ){
					page.btnItem[c].isEnabled = false;
					page.btnItem[c].gameObject.SetActive( false );
				}else{
					//商品ボタン
					page.btnItem[c].isEnabled = true;
					page.btnItem[c].gameObject.SetActive( true );
					page.btnItem[c].normalSprite = m_packList[gpIndex].item[c].packDetailIconSprName;

					//商品画像
					page.btnSprItem[c].atlas = uiAtlas;
					page.btnSprItem[c].spriteName = m_packList[gpIndex].item[c].packDetailIconSprName;
					page.btnSprItem[c].MakePixelPerfect();
				}
			}
		}
	}
	//価格を表示する
	private void SetupPrice( int price, UISprite[] sprPrice ){
		// Writes price into digit sprites from the ones digit upward. The ones digit always shows;
		// each higher sprite shows only while the remaining value is above zero. 120 on four
		// sprites shows 0, 2, 1 and hides the fourth. Extra digits are dropped: 12345 on four
		// sprites shows 2345.
		for( int i=0; i<sprPrice.Length; i++ ){
			int num = price%10;

			//1桁目は予定通り表示する
			if( i == 0 ){
				sprPrice[i].gameObject.SetActive( true );
			}else{
				if( price > 0 ){
					sprPrice[i].gameObject.SetActive( true );
				}else{
					sprPrice[i].gameObject.SetActive( false );
				}
			}

			//数値のスプライト名を作成する
			sprPrice[i].spriteName = m_strPriceNumSprName + num;

			price = price / 10;
		}
	}

	//パック一覧ページオブジェクトを削除
	private void ClearObject( int lcr ){
		// lcr picks a slot by sign only: 0 is center, any negative is left, any positive is right.
		// Every layout in that slot, active or not, loses its background frames and atlas
		// references.
		if( lcr == 0 ){
			for( int i=0; i< m_pageC.Length; i++ ){
				foreach ( Transform child in m_pageC[i].goBgRoot.transform ){
					GameObject.Destroy( child.gameObject );
				}

				for( int j=0; j<m_pageC[i].btnSprItem.Length; j++ ){
					m_pageC[i].btnSprItem[j].atlas = null;
				}
			}
		}

		if( lcr < 0 ){
			for( int i=0; i< m_pageL.Length; i++ ){
				foreach ( Transform child in m_pageL[i].goBgRoot.transform ){
					GameObject.Destroy( child.gameObject );
				}

				for( int j=0; j<m_pageL[i].btnSprItem.Length; j++ ){
					m_pageL[i].btnSprItem[j].atlas = null;
				}
			}
		}

		if( lcr > 0 ){
			for( int i=0; i< m_pageR.Length; i++ ){
				foreach ( Transform child in m_pageR[i].goBgRoot.transform ){
					GameObject.Destroy( child.gameObject );
				}

				for( int j=0; j<m_pageR[i].btnSprItem.Length; j++ ){
					m_pageR[i].btnSprItem[j].atlas = null;
				}
			}
		}
	}

	/// <summary>
	/// Waits a frame so earlier Destroy calls have taken effect; then, if more than one child
	/// remains, destroys every child except bgFrame, matched by instance ID.
	/// </summary>
	private IEnumerator ClearBgObject( PageSprData page, GameObject bgFrame ){
		yield return null;

		if( page.goBgRoot.transform.childCount > 1 ){
			foreach ( Transform child in page.goBgRoot.transform ){
				if( child.gameObject.GetInstanceID() == bgFrame.GetInstanceID() ) continue;
				GameObject.Destroy( child.gameObject );
			}
		}
	}


	//============================
	//外部呼び出し
	//============================
	//表示中のゲームパックのGamePackType
	public GamePackType GetBtnPackType(){
		// Follows m_pageIndex, which Update changes only when a swipe completes, and OnMovePage
		// before its animation starts.
		return m_packList[m_pageIndex].packType;
	}
	//商品アイテムボタンPushで使う商品数値を返す
	public int GetBtnItemIndex( string goname ){
		// Looks in the center slot's active layout for a button with this object name; its btnItem
		// position matches the pack's item index, and -1 means no match.
		int pageIndex = GpIndexToPgIndex( m_pageIndex );
		for( int i=0; i<m_pageC[pageIndex].btnItem.Length; i++ ){
			if( m_pageC[pageIndex].btnItem[i].gameObject.name.Equals( goname ) ){
				return i;
			}
		}
		return -1;
	}
	//購入ボタンか
	public bool GetBtnBuy( string goname ){
		//現在ページ
		int pageIndex = GpIndexToPgIndex( m_pageIndex );
		// True only for the center layout's buy button.
		if( m_pageC[pageIndex].btnBuy.gameObject.name.Equals( goname ) ){
			return true;
		}
		return false;
	}

	//スワイプ処理
	private void Update(){
		//スワイプ操作でページを捲る
		if( Input.enabled
		&& Input.touchCount <= 0 
		&& !Input.GetMouseButton(0)
		&& !m_springPanel.enabled
		&& m_dragScroll.enabled
		){
			// Runs only once the drag is released (no touch, no mouse button held), with drag on
			// and the spring panel off, so this block does the snapping itself.
			int slCount = 0;

			if( Mathf.Approximately( 0.0f, m_scrollview.clipOffset.x ) ) slCount++;

			// moveFlag is false only when clipOffset.x is about zero, that is, the panel is at
			// rest.
			bool moveFlag = (slCount > 0)?false:true;
			int moveDir = 0;
			int nextPageIndex = m_pageIndex;

			// A direction is taken once the offset passes 1.5% of m_pageMoveX: with 640, beyond
			// ±9.6 the turn goes ahead, and a smaller drag eases back to the current page.
			if( m_scrollview.clipOffset.x <= -m_pageMoveX * 0.015f ){
				moveDir = -1;
				nextPageIndex = nextPageIndex - 1;
			}
			if( m_scrollview.clipOffset.x >= m_pageMoveX * 0.015f ){
				moveDir = 1;
				nextPageIndex = nextPageIndex + 1;
			}

			//不正値チェック
			if( nextPageIndex >= m_pageMax ){
				nextPageIndex -= m_pageMax;
			}
			if( nextPageIndex < 0 ){
				nextPageIndex += m_pageMax;
			}

			if( moveFlag ){
				m_IsMovePage = true;

				//そのまま動かす
				if( moveDir == 0 ){
					//ページめくり演出完了
					if ( -3.0f <= m_scrollview.clipOffset.x && m_scrollview.clipOffset.x <= 3.0f ){
						// Within ±3 units of zero the panel snaps home; otherwise it covers 30% of
						// the remaining distance each frame, so 100 becomes 70, then 49, and snaps
						// after about ten frames.
						m_scrollview.transform.localPosition = new Vector3( 0.0f, m_scrollview.transform.localPosition.y, m_scrollview.transform.localPosition.z );
						m_scrollview.clipOffset = new Vector2( 0f, m_scrollview.clipOffset.y );
					}else{
						float posx = Mathf.Lerp( m_scrollview.clipOffset.x, 0.0f, 0.3f );
						// Panel position and clip offset move in opposite directions, so the
						// clipped window stays put while the content shifts.
						m_scrollview.transform.localPosition = new Vector3( -posx, m_scrollview.transform.localPosition.y, m_scrollview.transform.localPosition.z );
						m_scrollview.clipOffset = new Vector2( posx, m_scrollview.clipOffset.y );
					}
				}else{
					//移動値
					float mx = -m_pageMoveX;
					if( moveDir > 0 ) mx = m_pageMoveX;

					//ページめくり演出完了
					if ( (mx - 3.0f) <= m_scrollview.clipOffset.x && m_scrollview.clipOffset.x <= (mx + 3.0f) ){
						// Within 3 units of a full page width the turn is committed: the panel
						// returns to zero and the arrays rotate so the slot now in view becomes
						// the center.
						m_pageIndex = nextPageIndex;

						m_scrollview.transform.localPosition = new Vector3( 0.0f, m_scrollview.transform.localPosition.y, m_scrollview.transform.localPosition.z );
						m_scrollview.clipOffset = new Vector2( 0f, m_scrollview.clipOffset.y );

						//スクロールバー入れ替え
						if( moveDir < 0 ){
							// Turning to a lower index: old center becomes right, old left becomes
							// center, old right becomes left. The other branch does the reverse.
							PageSprData[] work = new PageSprData[m_pageR.Length];
							for( int i=0; i<work.Length; i++ ){
								work[i] = m_pageR[i];
							}
							for( int i=0; i<m_pageR.Length; i++ ){
								m_pageR[i] = m_pageC[i];
							}
							for( int i=0; i<m_pageC.Length; i++ ){
								m_pageC[i] = m_pageL[i];
							}
							for( int i=0; i<m_pageL.Length; i++ ){
								m_pageL[i] = work[i];
							}
						}else{
							PageSprData[] work = new PageSprData[m_pageL.Length];
							for( int i=0; i<work.Length; i++ ){
								work[i] = m_pageL[i];
							}
							for( int i=0; i<m_pageL.Length; i++ ){
								m_pageL[i] = m_pageC[i];
							}
							for( int i=0; i<m_pageC.Length; i++ ){
								m_pageC[i] = m_pageR[i];
							}
							for( int i=0; i<m_pageR.Length; i++ ){
								m_pageR[i] = work[i];
							}
						}

						// Rebuilds all three slots for the new index, which also moves every
						// layout back to its slot's x.
						SetupShowObject( m_pageIndex );

						//パックボタンを動かすコルーチン
						if( m_ctBtnAnimScale != null ){
							StopCoroutine( m_ctBtnAnimScale );
							m_ctBtnAnimScale = null;
						}

						if( m_packList[m_pageIndex].chargeFlag ) m_ctBtnAnimScale = StartCoroutine( BtnAnimScale() );
					}else{
						//移動側
						if( moveDir < 0 ){
							// While the right slot is still on the right, it is cleared and
							// refilled with the pack two steps lower, parked past the left edge;
							// its x is then negative, so this happens once per turn. The other
							// branch recycles the left slot the same way.
							Vector3 work = m_pageR[0].goRoot.transform.localPosition;
							if( work.x >= 0.0f ){
								ClearObject( 1 );
								SetupShowObjectL2( m_pageIndex );
							}
						}else{
							Vector3 work = m_pageL[0].goRoot.transform.localPosition;
							if( work.x <= 0.0f ){
								ClearObject( -1 );
								SetupShowObjectR2( m_pageIndex );
							}
						}

						//画像を移動させる
						float posx = Mathf.Lerp( m_scrollview.clipOffset.x, mx, 0.3f );
						m_scrollview.transform.localPosition = new Vector3( -posx, m_scrollview.transform.localPosition.y, m_scrollview.transform.localPosition.z );
						m_scrollview.clipOffset = new Vector2( posx, m_scrollview.clipOffset.y );
					}
				}

				//ページマーク更新
				m_pageMark.markIndex = m_pageIndex;

				m_btnL.gameObject.SetActive( true );
				m_btnR.gameObject.SetActive( true );
			}

			//スワイプ操作でページを捲り終わった
			if ( Mathf.Approximately( 0.0f, m_scrollview.clipOffset.x ) ){
				m_IsMovePage = false;
			}
		}
	}

	//PageMarkのクリック時
	public void MovePage( int dir ){
		// dir is added to m_pageIndex, but the animation and slot rotation look only at its sign.
		StartCoroutine( OnMovePage(dir) );
	}

	//ページ移動中か
	public bool IsMovePage(){
		return m_IsMovePage;
	}

	/// <summary>
	/// Turns a page without a drag: locks input, refreshes the current slots, waits half a second,
	/// slides the slots for half a second, rotates the arrays, rebuilds and unlocks.
	/// </summary>
	private IEnumerator OnMovePage( int dir){
		//フラグ制御
		m_IsMovePage = true;
		Input.enabled = false;

		//クリックしながら移動しないように、制御コンポーネントを切る
		m_dragScroll.enabled = false;
		m_springPanel.enabled = false;
		// The spring target is set to where the spring already is, so nothing pulls the panel
		// during the animation.
		m_springPanel.target = m_springPanel.transform.localPosition;

		int oldIndex = m_pageIndex;
		m_pageIndex += dir;

		//ページ数の最大数 最小数を調整
		if( m_pageIndex >= m_pageMax ) m_pageIndex -= m_pageMax;
		if( m_pageIndex < 0 ) m_pageIndex += m_pageMax;

		//ページマーク更新
		m_pageMark.markIndex = m_pageIndex;

		//現在のページを更新しておく
		SetupShowObject( oldIndex );

		//0.5秒待つ
		yield return new WaitForSeconds( 0.5f );

		//ページ移動
		int gpIndexL = oldIndex - 1;
		if( gpIndexL < 0 ) gpIndexL = m_packList.Count - 1;

		int gpIndexR = oldIndex + 1;
		if( gpIndexR >= m_packList.Count ) gpIndexR = 0;

		int pgIndex = GpIndexToPgIndex( oldIndex );
		int pgIndexL = GpIndexToPgIndex( gpIndexL );
		int pgIndexR = GpIndexToPgIndex( gpIndexR );

		// The animation moves these layout objects directly; the arrays are rotated only after it
		// ends.
		PageSprData pageC = m_pageC[ pgIndex ];
		PageSprData pageL = m_pageL[ pgIndexL ];
		PageSprData pageR = m_pageR[ pgIndexR ];

		//両方のページを読み込んだか
		bool setFlagL = false;
		bool setFlagR = false;

		//ページめくりアニメーション
		for( float time=0.0f, timemax=0.5f; time<timemax; time+=Time.deltaTime ){
			// rate rises from 0 to 1 over 0.5 s; the center slides a full width away from the
			// travel direction while the incoming neighbour slides to 0.
			float rate = Mathf.Clamp01( time / timemax );

			//自分側
			float mx = -m_pageMoveX;
			if( dir < 0 ) mx = m_pageMoveX;
			float posx = Mathf.Lerp( 0.0f, mx, rate );
			pageC.goRoot.transform.localPosition = new Vector3( posx, pageC.goRoot.transform.localPosition.y, pageC.goRoot.transform.localPosition.z );

			//移動先
			if( dir < 0 ){
				posx = Mathf.Lerp( -m_pageMoveX, 0.0f, rate );
			}else{
				// The far-side slot first slides outward; once rate passes this threshold it is
				// cleared, refilled with the pack two steps away (R2 here, L2 when dir < 0) on the
				// opposite side, and slides in as the new outer neighbour. setFlagL and setFlagR
				// keep the refill to once.
				if( rate <= 0.2622589f ){
					posx = Mathf.Lerp( -m_pageMoveX, -m_pageMoveX*2.0f, rate );
				}else{
					if( !setFlagL ){
						setFlagL = true;
						ClearObject( -1 );
						pgIndexL = SetupShowObjectR2( oldIndex );
						pageL = m_pageL[ pgIndexL ];
					}

					posx = Mathf.Lerp( m_pageMoveX*2.0f, m_pageMoveX, rate );
				}
			}
			pageL.goRoot.transform.localPosition = new Vector3( posx, pageL.goRoot.transform.localPosition.y, pageL.goRoot.transform.localPosition.z );

			if( dir < 0 ){
				if( rate <= 0.2622589f ){
					posx = Mathf.Lerp( m_pageMoveX, m_pageMoveX*2.0f, rate );
				}else{
					if( !setFlagR ){
						setFlagR = true;
						ClearObject( 1 );
						pgIndexR = SetupShowObjectL2( oldIndex );
						pageR = m_pageR[ pgIndexR ];
					}

					posx = Mathf.Lerp( -m_pageMoveX*2.0f, -m_pageMoveX, rate );
				}
			}else{
				posx = Mathf.Lerp( m_pageMoveX, 0.0f, rate );
			}
			pageR.goRoot.transform.localPosition = new Vector3( posx, pageR.goRoot.transform.localPosition.y, pageR.goRoot.transform.localPosition.z );

			yield return null;
		}

		//スクロールバー入れ替え
		if( dir < 0 ){
			// The loop can end with rate short of 1, so the SetupShowObject call after this
			// rotation puts the slots at their exact positions.
			PageSprData[] work = new PageSprData[m_pageR.Length];
			for( int i=0; i<work.Length; i++ ){
				work[i] = m_pageR[i];
			}
			for( int i=0; i<m_pageR.Length; i++ ){
				m_pageR[i] = m_pageC[i];
			}
			for( int i=0; i<m_pageC.Length; i++ ){
				m_pageC[i] = m_pageL[i];
			}
			for( int i=0; i<m_pageL.Length; i++ ){
				m_pageL[i] = work[i];
			}
		}else if( dir > 0 ){
			PageSprData[] work = new PageSprData[m_pageL.Length];
			for( int i=0; i<work.Length; i++ ){
				work[i] = m_pageL[i];
			}
			for( int i=0; i<m_pageL.Length; i++ ){
				m_pageL[i] = m_pageC[i];
			}
			for( int i=0; i<m_pageC.Length; i++ ){
				m_pageC[i] = m_pageR[i];
			}
			for( int i=0; i<m_pageR.Length; i++ ){
				m_pageR[i] = work[i];
			}
		}

		//移動先を初期化
		SetupShowObject( m_pageIndex );

		//パックボタンを動かすコルーチン
		if( m_ctBtnAnimScale != null ){
			StopCoroutine( m_ctBtnAnimScale );
			m_ctBtnAnimScale = null;
		}

		if( m_packList[m_pageIndex].chargeFlag ) m_ctBtnAnimScale = StartCoroutine( BtnAnimScale() );

		m_btnL.gameObject.SetActive( true );
		m_btnR.gameObject.SetActive( true );

		// One more frame passes before drag and Input are turned back on.
		yield return null;

		//制御コンポーネントを戻す
		m_dragScroll.enabled = true;
		Input.enabled = true;

		m_IsMovePage = false;
	}

	//パックボタンを動かすアニメーション
	private IEnumerator BtnAnimScale(){
		// Resets every item button in the center layout to unit scale, shown or hidden, then ends
		// after one frame.
		int gpIndex = m_pageIndex;
		int pgIndex = GpIndexToPgIndex( gpIndex );
		PageSprData page = m_pageC[pgIndex];

		for( int i=0; i<page.btnItem.Length; i++ ){
			if( i >= m_packList[gpIndex].item.Length ){
				page.btnItem[i].transform.localScale = Vector3.one;
				continue;
			}else{
				page.btnItem[i].transform.localScale = Vector3.one;
			}
		}

		yield return null;
	}

	//============================
	//外部Resourcesの読み込み
	//============================
	protected UnityEngine.Object GetLoadObject_UnRegistered(string name)
	{
		// Names go through PartBase.ChgObjectNameLanguage here and in the loaders, so callers pass
		// the same untranslated name to both; a name never loaded returns null.
		name = PartBase.ChgObjectNameLanguage(name);
		UnityEngine.Object obj = null;
		if(m_UnRegisteredObjects.TryGetValue(name, out obj)) return obj;
		return null;
	}

	protected UnityEngine.Object LoadObject_UnRegistered(string name, Type type)
	{
		name = PartBase.ChgObjectNameLanguage(name);
		// A failed load logs a warning, returns null and leaves any earlier cache entry as it was;
		// a successful one replaces an existing entry.
		UnityEngine.Object obj = Resources.Load(name, type);
		if(obj == null){
			Debug.LogWarning("[Load]Non Object ["+name+"]");
			return null;
		}

		if(m_UnRegisteredObjects.ContainsKey(name)){
			m_UnRegisteredObjects[name]	= obj;
		}else{
			m_UnRegisteredObjects.Add(name, obj);
		}

		return obj;
	}

	protected IEnumerator LoadObjectAsync_UnRegistered(string name, Type type)
	{
		name = PartBase.ChgObjectNameLanguage(name);
		// Uses Resources.LoadAsync when Application.HasProLicense is true, otherwise loads
		// synchronously; a missing asset only logs and ends the coroutine.
		if(Application.HasProLicense()){
			ResourceRequest resreq = Resources.LoadAsync(name, type);

			while(!resreq.isDone){
				yield return null;
			}

			if(resreq.asset == null){
				Debug.LogWarning("[Load]Non Object ["+name+"]");
				yield break;
			}

			if(m_UnRegisteredObjects.ContainsKey(name)){
				m_UnRegisteredObjects[name]	= resreq.asset;
			}else{
				m_UnRegisteredObjects.Add(name, resreq.asset);
			}
		}else{
			//ライセンス無しの場合、同期ロードに切り替え
			LoadObject_UnRegistered(name, type);
			yield return null;
		}
	}
	protected void ClearLoadObject_UnRegistered()
	{
		// Resources.UnloadUnusedAssets runs only when the cache had entries.
		if(m_UnRegisteredObjects.Values.Count > 0){
			m_UnRegisteredObjects.Clear();
			Resources.UnloadUnusedAssets();
		}
	}

	//============================
	//内部クラス
	//============================
	//パック一覧ページデータ
	[Serializable]
	private class PageSprData{
		//ルートオブジェクト
		public GameObject goRoot;

		//背景
		public GameObject goBgRoot;

		//新商品
		public UISprite sprNewMark;

		//SALE
		public GameObject goSaleMark;
		/// <summary>
		/// Digit sprites that SetupPrice fills, ones digit first, with chargeSaleEnd's month and
		/// day.
		/// </summary>
		public UISprite[] saleMonth;
		public UISprite[] saleDay;

		//アニメ登場テキスト2
		public UISprite sprText2;

		//購入ボタン
		public UIButton btnBuy;
		//購入ボタン用
		public UISprite sprBuy;

		//通常表示
		public GameObject goPriceNormal;
		//現在の価格
		public UISprite[] priceNormalNum;

		//セール表示
		public GameObject goPrice;
		//現在の価格
		public UISprite[] priceNum;

		//現在の価格
		public GameObject goPriceSale;
		//通常価格
		public UISprite[] priceSaleNum;

		//詳細ボタン
		public UIButton btnDetail;
		//商品ボタン
		public UIButton[] btnItem;
		//商品画像
		public UISprite[] btnSprItem;
	}
}
