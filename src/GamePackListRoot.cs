/*
 * Builds a horizontally scrolling row of game-pack buttons, two per page, from the pack list
 * passed in through packList before Init is called. Init picks a small or large page prefab from
 * the screen width, clones one page per two packs under the scroll panel, and sets each button's
 * sprite, badge and lock state. It then places the scroll panel on the current page. MovePage
 * slides the panel between page positions in a coroutine, with IsMovePage true while it runs.
 * GetBtnPackType turns a pressed button's name back into its pack type, and the page mark and
 * left/right arrows follow m_pageIndex after each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePackListRoot : MonoBehaviour
{
	[SerializeField]
	private UIPanel m_scrollview;
	[SerializeField]
	private GameObject m_original;
	[SerializeField]
	private GameObject m_originalLarge;
	/// <summary>
	/// Chosen in Init from the screen width; it selects the page prefab, the sprite name suffix and
	/// which layout spacing applies.
	/// </summary>
	private bool m_btnSizeLarge;
	/// <summary>
	/// Button widths in layout units, used with a 720-unit-high reference screen to space the
	/// pages.
	/// </summary>
	private const float BTN_SIZE_SMALL = 220.0f;
	private const float BTN_SIZE_LARGE = 280.0f;
	private const float BTN_LR_SIZE_SMALL = 100.0f;
	private const float BTN_LR_SIZE_LARGE = 110.0f;

	/// <summary>
	/// Per-page record: the page's x position plus parallel two-element arrays, one entry per
	/// button slot, holding the pack type, the pack's list index and the button's child sprites.
	/// </summary>
	[System.Serializable]
	private class PageData
	{
		public float posX;
		public GameObject goPage;
		public GamePackType[] gpType;
		public UIButton[] btnRoot;
		public UISprite[] sprBtn;
		public UISprite[] sprMark;
		public UISprite[] sprLock;
		public UISprite[] sprText;
		public int[] btnIndex;
		public PageData() 
		{
			posX = 0.0f;
			goPage = null;
			gpType = new GamePackType[2];
			for (int i = 0; i < gpType.Length; i++) {
				gpType[i] = GamePackType.None;
			}
			btnRoot = new UIButton[2];
			sprBtn = new UISprite[2];
			sprMark = new UISprite[2];
			sprLock = new UISprite[2];
			sprText = new UISprite[2];
			btnIndex = new int[2];
		}
	}
	/// <summary>
	/// Replaced by a new array in every Init call, one entry per page, so inspector contents are
	/// not kept.
	/// </summary>
	[SerializeField]
	private PageData[] m_pageData;
	[SerializeField]
	private UIButton m_btnFavoriteOn;
	[SerializeField]
	private UIButton m_btnFavoriteOff;
	[SerializeField]
	private float m_btnFavoritePosY1;
	[SerializeField]
	private float m_btnFavoritePosY2;

	[SerializeField]
	private GameObject m_btnLRRoot;
	[SerializeField]
	private UIButton m_btnL;
	[SerializeField]
	private UIButton m_btnR;

	[SerializeField]
	private PageMarkRoot m_pageMark;

	private string m_sprNameAddLarge;
	private Dictionary<GamePackType, string> m_sprNameList;
	private string[] m_sprMarkName;

	/// <summary>
	/// Maps each pack type to its button sprite base name; the large layout appends
	/// m_sprNameAddLarge to it, and types missing here get their button hidden.
	/// </summary>
	public GamePackListRoot()
	{
		m_btnFavoritePosY1 = -280.0f;
		m_btnFavoritePosY2 = -298.0f;
		m_sprNameAddLarge = "_big";
		m_sprNameList = new Dictionary<GamePackType, string>() {
			{GamePackType.N0_otamesi, "gplist_list01"},
			{GamePackType.N1_tabemono, "gplist_list04"},
			{GamePackType.N2_norimono, "gplist_list03"},
			{GamePackType.N3_doubutu, "gplist_list06"},
			{GamePackType.N4_seikatu, "gplist_list02"},
			{GamePackType.N5_sizen, "gplist_list05"},
			{GamePackType.N6_color, "gplist_list07"}
		};
		m_sprMarkName = new string[]{
			"gplist_mark_new",
			"gplist_mark_sale",
			"gplist_mark_limit"
		};
		m_packList = new List<GamePackData>();
		m_pageMax = 1;
	}

	/// <summary>
	/// Must be assigned before Init, because Init reads its Count and entries to size and fill the
	/// pages.
	/// </summary>
	private List<GamePackData> m_packList;
	public List<GamePackData> packList {
		set {
			m_packList = value;
		}
	}
	/// <summary>
	/// Index of the leftmost page in view; valid from 0 to m_pageMax - 3, because three pages show
	/// at once.
	/// </summary>
	private int m_pageIndex;
	private int m_pageMax;
	/// <summary>
	/// Two buttons per page; m_pageNumMin (3) is the number of pages that fit on screen without
	/// scrolling.
	/// </summary>
	private const int m_page1BtnMax = 2;
	private const int m_pageNumMin = m_page1BtnMax + 1;

	public void Init()
	{
		m_IsMovePage = false;
		m_pageIndex = 0;

		// With at least one favorite the "on" button is shown and the "off" one hidden, otherwise
		// the reverse; SetActive is only called when the state would change.
		int fnum = GlobalGameData.Instance.GetFavoriteEntryNum();
		if (m_btnFavoriteOn != null) {
			if (fnum > 0) {
				if (!m_btnFavoriteOn.gameObject.activeSelf) {
					m_btnFavoriteOn.gameObject.SetActive(true);
				}
			} else {
				if (m_btnFavoriteOn.gameObject.activeSelf) {
					m_btnFavoriteOn.gameObject.SetActive(false);
				}
			}
		}
		if (m_btnFavoriteOff != null) {
			if (fnum > 0) {
				if (m_btnFavoriteOff.gameObject.activeSelf) {
					m_btnFavoriteOff.gameObject.SetActive(false);
				}
			} else {
				if (!m_btnFavoriteOff.gameObject.activeSelf) {
					m_btnFavoriteOff.gameObject.SetActive(true);
				}
			}
		}

		//ページ最大数計算
		m_pageMax = Mathf.CeilToInt((m_packList.Count / 2.0f));
		// One mark per scroll position: with 9 packs, m_pageMax = ceil(4.5) = 5, and views start
		// at page 0, 1 or 2, so 5 - 2 = 3 marks.
		if (m_pageMark != null) {
			m_pageMark.Setup(m_pageMax - m_page1BtnMax);
		}
		// Arrows are needed only when there are more pages than the three that fit; with exactly 3
		// pages the root stays hidden.
		if (m_pageMax > m_pageNumMin) {
			m_btnLRRoot.SetActive(true);
		} else {
			m_btnLRRoot.SetActive(false);
		}
		// Clamps the index to 0..m_pageMax-3; with one or two pages the first clamp gives a
		// negative value, which the second resets to 0.
		if (m_pageIndex >= m_pageMax-m_page1BtnMax) {
			m_pageIndex = m_pageMax - m_page1BtnMax - 1;
		}
		if (m_pageIndex <= 0) {
			m_pageIndex = 0;
		}
		if (m_pageMark != null) {
			m_pageMark.markIndex = m_pageIndex;
		}

		// Widths are scaled to a 720-high screen: at 1280x720, w = 1280, s = (1280 - 660) / 4 =
		// 155, so the large layout is used; at 960x720, s = 75, so the small one is.
		float scsize = 720.0f / Screen.height;
		float w = Screen.width * scsize;
		float sidewidth = 660.0f;
		float space = w - sidewidth;
		float space2 = w - (sidewidth + BTN_SIZE_SMALL);
		float s = space / 4.0f;
		float s2 = space2 / 2.0f;
		float basex1 = -(BTN_SIZE_SMALL + s * 1);
		float basex2 = -(BTN_SIZE_SMALL + s2 * 1);
		Debug.Log("s="+s);

		float sidewidth2 = 840.0f;
		float space3 = w - sidewidth2;
		float space4 = w - (sidewidth2 + BTN_SIZE_LARGE);
		float s3 = space3 / 4.0f;
		float s4 = space4 / 2.0f;
		float basex3 = -(BTN_SIZE_LARGE + s3 * 1);
		float basex4 = -(BTN_SIZE_LARGE + s4 * 1);

		// s above 120 means at least 1140 scaled units of width, which is enough room for the
		// large prefab.
		if (s <= 120) {
			m_btnSizeLarge = false;
		} else {
			m_btnSizeLarge = true;
		}
		m_pageData = new PageData[m_pageMax];
		for (int i = 0; i < m_pageData.Length; i++) {
			m_pageData[i] = new PageData();
			if (m_btnSizeLarge) {
				m_pageData[i].goPage = GameObject.Instantiate(m_originalLarge) as GameObject;
			} else {
				m_pageData[i].goPage = GameObject.Instantiate(m_original) as GameObject;
			}
			m_pageData[i].goPage.name = "page"+i;
			Utility.setParent(m_pageData[i].goPage, m_scrollview.transform, false);
			for (int j = 0; j < m_pageData[i].gpType.Length; j++) {
				// Before the reorder below, slot j of page i holds pack i*2+j; past the end of the
				// list the slot gets GamePackType.None.
				int index = i * 2 + j;
				m_pageData[i].btnIndex[j] = index;
				if (index >= m_packList.Count) {
					m_pageData[i].gpType[j] = GamePackType.None;
				} else {
					m_pageData[i].gpType[j] = m_packList[index].packType;
				}
				m_pageData[i].btnRoot[j] = m_pageData[i].goPage.transform.Find("BtnPack"+j).GetComponent<UIButton>();
				// The name keeps this pre-reorder index, so a button's number need not match the
				// pack it shows; GetBtnPackType reads through the slot, so it still returns the
				// shown type.
				m_pageData[i].btnRoot[j].gameObject.name = "BtnPack" + index;
				m_pageData[i].sprBtn[j] = m_pageData[i].btnRoot[j].transform.Find("sprBtn").GetComponent<UISprite>();
				m_pageData[i].sprMark[j] = m_pageData[i].btnRoot[j].transform.Find("sprMark").GetComponent<UISprite>();
				m_pageData[i].sprLock[j] = m_pageData[i].btnRoot[j].transform.Find("sprLock").GetComponent<UISprite>();
				m_pageData[i].sprText[j] = m_pageData[i].btnRoot[j].transform.Find("sprText").GetComponent<UISprite>();
			}
			// Large case, 1280 wide: with at most 3 pages, s3 = 110 and the x positions are -390,
			// 0, 390; with more, s4 = (1280 - 1120) / 2 = 80 and the step is 360 from -360.
			if (!m_btnSizeLarge) {
				if (m_pageMax <= m_pageNumMin) {
					m_pageData[i].posX = basex1 + (BTN_SIZE_SMALL + s) * i;
					m_pageData[i].goPage.transform.localPosition = new Vector3(m_pageData[i].posX, m_pageData[i].goPage.transform.localPosition.y, m_pageData[i].goPage.transform.localPosition.z);
				} else {
					m_pageData[i].posX = basex2 + (BTN_SIZE_SMALL + s2) * i;
					m_pageData[i].goPage.transform.localPosition = new Vector3(m_pageData[i].posX, m_pageData[i].goPage.transform.localPosition.y, m_pageData[i].goPage.transform.localPosition.z);
				}
			} else {
				if (m_pageMax <= m_pageNumMin) {
					m_pageData[i].posX = basex3 + (BTN_SIZE_LARGE + s3) * i;
					m_pageData[i].goPage.transform.localPosition = new Vector3(m_pageData[i].posX, m_pageData[i].goPage.transform.localPosition.y, m_pageData[i].goPage.transform.localPosition.z);
				} else {
					m_pageData[i].posX = basex4 + (BTN_SIZE_LARGE + s4) * i;
					m_pageData[i].goPage.transform.localPosition = new Vector3(m_pageData[i].posX, m_pageData[i].goPage.transform.localPosition.y, m_pageData[i].goPage.transform.localPosition.z);
				}
			}
		}
		m_original.SetActive(false);
		m_originalLarge.SetActive(false);

		// Reorders the first three pages so that packs 0, 1, 2 fill slot 0 of pages 0 to 2 and
		// packs 3, 4, 5 fill slot 1; later pages keep the pair order.
		if (m_pageData.Length >= 3) {
			GamePackType tmp = m_pageData[0].gpType[1];
			int tmpi = m_pageData[0].btnIndex[1];
			GamePackType tmp2 = m_pageData[1].gpType[0];
			int tmpi2 = m_pageData[1].btnIndex[0];
			GamePackType tmp3 = m_pageData[1].gpType[1];
			int tmpi3 = m_pageData[1].btnIndex[1];
			GamePackType tmp4 = m_pageData[2].gpType[0];
			int tmpi4 = m_pageData[2].btnIndex[0];

			m_pageData[0].gpType[1] = tmp3;
			m_pageData[0].btnIndex[1] = tmpi3;
			m_pageData[1].gpType[0] = tmp;
			m_pageData[1].btnIndex[0] = tmpi;
			m_pageData[1].gpType[1] = tmp4;
			m_pageData[1].btnIndex[1] = tmpi4;
			m_pageData[2].gpType[0] = tmp2;
			m_pageData[2].btnIndex[0] = tmpi2;
		}

		// Three or fewer pages put the favorite buttons at m_btnFavoritePosY2, more pages at
		// m_btnFavoritePosY1.
		if (m_pageData.Length <= m_pageNumMin) {
			m_btnFavoriteOn.transform.localPosition = new Vector3(m_btnFavoriteOn.transform.localPosition.x, m_btnFavoritePosY2, m_btnFavoriteOn.transform.localPosition.z);
			m_btnFavoriteOff.transform.localPosition = new Vector3(m_btnFavoriteOff.transform.localPosition.x, m_btnFavoritePosY2, m_btnFavoriteOff.transform.localPosition.z);
		} else {
			m_btnFavoriteOn.transform.localPosition = new Vector3(m_btnFavoriteOn.transform.localPosition.x, m_btnFavoritePosY1, m_btnFavoriteOn.transform.localPosition.z);
			m_btnFavoriteOff.transform.localPosition = new Vector3(m_btnFavoriteOff.transform.localPosition.x, m_btnFavoritePosY1, m_btnFavoriteOff.transform.localPosition.z);
		}
			
		System.DateTime dnow = System.DateTime.Now;
		for (int i = 0; i < m_pageData.Length; i++) {
			for (int j = 0; j < m_page1BtnMax; j++) {
				UIButton btn = m_pageData[i].btnRoot[j];
				int index = m_pageData[i].btnIndex[j];
				// Empty slots (an odd pack count, or the reorder pulling in a missing index) are
				// hidden, and left enabled for when they are reused.
				if (index >= m_packList.Count) {
					btn.isEnabled = true;
					btn.gameObject.SetActive(false);
				} else {
					string sprname = string.Empty;
					if (!m_sprNameList.TryGetValue(m_packList[index].packType, out sprname)) {
						sprname = string.Empty;
					}
					if (!string.IsNullOrEmpty(sprname)) {
						if (m_btnSizeLarge) {
							m_pageData[i].sprBtn[j].spriteName = sprname + m_sprNameAddLarge;
						} else {
							m_pageData[i].sprBtn[j].spriteName = sprname;
						}
						btn.gameObject.SetActive(true);

						// Badges show only for packs whose chargeFlag is false; MakePixelPerfect
						// resizes the sprite to its new image.
						switch (m_packList[index].GetGamePackMark(dnow)) {
						case GamePackMarkType.None:
							m_pageData[i].sprMark[j].gameObject.SetActive(false);
							break;
						case GamePackMarkType.New:
							m_pageData[i].sprMark[j].gameObject.SetActive(!m_packList[index].chargeFlag);
							m_pageData[i].sprMark[j].spriteName = m_sprMarkName[0];
							m_pageData[i].sprMark[j].MakePixelPerfect();
							break;
						case GamePackMarkType.Sale:
							m_pageData[i].sprMark[j].gameObject.SetActive(!m_packList[index].chargeFlag);
							m_pageData[i].sprMark[j].spriteName = m_sprMarkName[1];
							m_pageData[i].sprMark[j].MakePixelPerfect();
							break;
						case GamePackMarkType.Limit:
							m_pageData[i].sprMark[j].gameObject.SetActive(!m_packList[index].chargeFlag);
							m_pageData[i].sprMark[j].spriteName = m_sprMarkName[2];
							m_pageData[i].sprMark[j].MakePixelPerfect();
							break;
						}
						// Both comparisons hold only when cp is 0: an uncharged pack then shows
						// lock and text and is disabled; any other uncharged pack shows only the
						// lock and stays pressable.
						int cp = m_packList[index].CompareChargePeriod(dnow);
						if ((cp >= 0) && (0 >= cp) && (!m_packList[index].chargeFlag)) {
							m_pageData[i].sprLock[j].gameObject.SetActive(true);
							m_pageData[i].sprText[j].gameObject.SetActive(true);
							btn.isEnabled = false;
						} else if (!m_packList[index].chargeFlag) {
							m_pageData[i].sprLock[j].gameObject.SetActive(true);
							m_pageData[i].sprText[j].gameObject.SetActive(false);
							btn.isEnabled = true;
						} else {
							m_pageData[i].sprLock[j].gameObject.SetActive(false);
							m_pageData[i].sprText[j].gameObject.SetActive(false);
							btn.isEnabled = true;
						}
					} else {
						btn.isEnabled = true;
						btn.gameObject.SetActive(false);
					}
				}
			}
		}
		// The panel and its clip offset move by opposite amounts, so the visible window stays in
		// place while the content shifts to the current page.
		m_scrollview.transform.localPosition = new Vector3(-(m_pageData[m_pageIndex].posX - m_pageData[0].posX), m_scrollview.transform.localPosition.y, m_scrollview.transform.localPosition.z);
		m_scrollview.clipOffset = new Vector2(m_pageData[m_pageIndex].posX - m_pageData[0].posX, m_scrollview.clipOffset.y);

		float scsize2 = 720.0f / Screen.height;
		float w2 = Screen.width * scsize2;
		// Arrows sit near the screen edges: at 1280 wide, baseX = 640 - 110 + 50 = 580, so they
		// are at -580 and +580; the right arrow reuses the left one's y and z.
		float baseX = w2 / 2.0f - BTN_LR_SIZE_LARGE + 50.0f;
		m_btnL.transform.localPosition = new Vector3(-baseX, m_btnL.transform.localPosition.y, m_btnL.transform.localPosition.z);
		m_btnR.transform.localPosition = new Vector3(+baseX, m_btnL.transform.localPosition.y, m_btnL.transform.localPosition.z);

		if (m_pageIndex <= 0) {
			m_btnL.gameObject.SetActive(false);
		} else {
			m_btnL.gameObject.SetActive(true);
		}
		// The right arrow hides at the last view, m_pageMax - 3; with 5 pages that is index 2.
		if (m_pageIndex+1 >= m_pageMax-m_page1BtnMax) {
			m_btnR.gameObject.SetActive(false);
		} else {
			m_btnR.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Linear search over every slot by GameObject name; returns None when no button has that name.
	/// </summary>
	public GamePackType GetBtnPackType(string goname)
	{
		for (int i = 0; i < m_pageData.Length; i++) {
			for (int j = 0; j < m_pageData[i].gpType.Length; j++) {
				if (m_pageData[i].btnRoot[j].gameObject.name.Equals(goname)) {
					return m_pageData[i].gpType[j];
				}
			}
		}
		return GamePackType.None;
	}

	/// <summary>
	/// Does nothing when all packs fit on one page; dir is added to m_pageIndex, so -1 and 1 step
	/// one view.
	/// </summary>
	public void MovePage(int dir)
	{
		if (m_packList.Count > m_page1BtnMax) {
			StartCoroutine(OnMovePage(dir));
		}
	}

	private bool m_IsMovePage;
	/// <summary>
	/// True from the first line of OnMovePage until the slide and arrow updates finish.
	/// </summary>
	public bool IsMovePage()
	{
		return m_IsMovePage;
	}
	/// <summary>
	/// Input stays disabled during the slide so further presses cannot start an overlapping move;
	/// an out-of-range step is clamped, and still runs the timed slide with the start and end
	/// equal.
	/// </summary>
	private IEnumerator OnMovePage(int dir)
	{
		m_IsMovePage = true;
		Input.enabled = false;

		int oldIndex = m_pageIndex;
		m_pageIndex += dir;
		if (m_pageIndex >= m_pageMax-m_page1BtnMax) {
			m_pageIndex = m_pageMax - m_page1BtnMax - 1;
		}
		if (m_pageIndex < 0) {
			m_pageIndex = 0;
		}

		if (m_pageMark != null) {
			m_pageMark.markIndex = m_pageIndex;
		}

		// Slides over 0.25 s; going from -390 to 0, at 0.125 s posx is -195 and the panel sits at
		// x = -195.
		for (float time = 0.0f, timemax = 0.25f; time < timemax; time += Time.deltaTime) {
			float rate = Mathf.Clamp01(time / timemax);
			float posx = Mathf.Lerp(m_pageData[oldIndex].posX, m_pageData[m_pageIndex].posX, rate);
			m_scrollview.transform.localPosition = new Vector3(-(posx - m_pageData[0].posX), m_scrollview.transform.localPosition.y, m_scrollview.transform.localPosition.z);
			m_scrollview.clipOffset = new Vector2(posx - m_pageData[0].posX, m_scrollview.clipOffset.y);
			yield return null;
		}
		// After the loop one more frame passes, then the panel snaps to the exact target, because
		// the last lerp step can stop short of rate 1.
		yield return null;
		m_scrollview.transform.localPosition = new Vector3(-(m_pageData[m_pageIndex].posX - m_pageData[0].posX), m_scrollview.transform.localPosition.y, m_scrollview.transform.localPosition.z);
		m_scrollview.clipOffset = new Vector2(m_pageData[m_pageIndex].posX - m_pageData[0].posX, m_scrollview.clipOffset.y);

		if (m_pageIndex <= 0) {
			m_btnL.gameObject.SetActive(false);
		} else {
			m_btnL.gameObject.SetActive(true);
		}
		if (m_pageIndex+1 >= m_pageMax-m_page1BtnMax) {
			m_btnR.gameObject.SetActive(false);
		} else {
			m_btnR.gameObject.SetActive(true);
		}
		Input.enabled = true;
		m_IsMovePage = false;
	}
}
