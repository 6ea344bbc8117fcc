/*
 * Shows the saved favorites in a fixed set of slots and removes one after a yes/no confirmation.
 * Init reads the list and SetupShow fills the slots. Each used slot stores its delete button's
 * name in the entry's workName, and DeleteFavorite later matches the pressed button against that
 * name. After a confirmed delete, the list is read again and the slots are redrawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class FavoriteDetailRoot : MonoBehaviour
{
	/// <summary>
	/// One on-screen favorite slot, with its references set in the Inspector.
	/// </summary>
	[System.Serializable]
	private class PageSprData {
        public GameObject       goRoot;
		public UIButton			btnDelete;
		public UISprite			sprFrame;
		public UISprite			sprIcon;
		public UILabel			lblName1;
        public UILabel          lblName2;
	}

	[SerializeField] private PageSprData[] 					m_pageSpr = null;

    private DialogYesNo								    	m_dlgBase = null;
    private List<GlobalGameData.FavoriteItemData>           m_FavoriteList = new List<GlobalGameData.FavoriteItemData>();
    private Dictionary<string, UIAtlas>                     m_uiAtlas = new Dictionary<string, UIAtlas>();

    public Dictionary<string, UIAtlas> uiAtlas
    {
        set { m_uiAtlas = value; }
    }

    public DialogYesNo dlgBase
    {
        set { m_dlgBase = value; }
    }

	public void Init()
    {
        m_FavoriteList = GlobalGameData.Instance.GetFavoriteList();

        SetupShow();
	}

    private void SetupShow()
    {
        for (int i=0; i<m_pageSpr.Length; i++) {
            // Slots past the end of the list are fully hidden. Favorites beyond the last slot are
            // not shown.
            if (i >= m_FavoriteList.Count) {
                m_pageSpr[i].btnDelete.gameObject.SetActive(false);
                m_pageSpr[i].sprFrame.gameObject.SetActive(false);
                m_pageSpr[i].sprIcon.gameObject.SetActive(false);
                m_pageSpr[i].lblName1.gameObject.SetActive(false);
                m_pageSpr[i].lblName2.gameObject.SetActive(false);
                continue;
            }
            // Records which button belongs to this entry. Button names must differ across slots
            // for DeleteFavorite to find the right entry.
            m_FavoriteList[i].workName          = m_pageSpr[i].btnDelete.gameObject.name;

            m_pageSpr[i].btnDelete.gameObject.SetActive(true);
            m_pageSpr[i].sprFrame.gameObject.SetActive(true);

            GamePackData gpd = GlobalGameData.Instance.GetGamePackData(m_FavoriteList[i].gpType);
            UIAtlas atlas = null;
            // The icon and the bold pack name appear only when an atlas was loaded for the pack's
            // path. Otherwise the slot keeps just its frame and delete button.
            if (m_uiAtlas.TryGetValue(gpd.uiAtlasPath, out atlas)) {
                m_pageSpr[i].sprIcon.atlas          = atlas;
                m_pageSpr[i].sprIcon.spriteName     = gpd.item[m_FavoriteList[i].itemIndex].favoriteIconSprName;
                m_pageSpr[i].lblName1.gameObject.SetActive(true);
                m_pageSpr[i].lblName1.text          = "[b]"+ gpd.strPackName +"[/b]";
                m_pageSpr[i].lblName2.gameObject.SetActive(false);
            } else {
                m_pageSpr[i].sprIcon.gameObject.SetActive(false);
                m_pageSpr[i].lblName1.gameObject.SetActive(false);
                m_pageSpr[i].lblName2.gameObject.SetActive(false);
            }
        }
    }

	public void DeleteFavorite(GameObject trg) {
		for (int i = 0; i < m_FavoriteList.Count; i++) {
			if (trg.name.Equals(m_FavoriteList[i].workName)) {
				// While a dialog is open the press does nothing, and the loop still stops at the
				// match.
				if (!m_dlgBase.isOpen) {
                    SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
                    m_dlgBase.messageID = 2020;
                    m_dlgBase.buttonNum = 2;
                    // The callback reads i after the loop has ended. Because the loop broke at the
                    // match, i still holds that entry's index. A result above 0 removes the
                    // favorite and redraws the slots.
                    m_dlgBase.onExecution = (int result)=>{
                        if (result > 0) {
                            GlobalGameData.Instance.SaveFavorite(m_FavoriteList[i].gpType, m_FavoriteList[i].itemIndex, false);

                            m_FavoriteList = GlobalGameData.Instance.GetFavoriteList();

                            SetupShow();
                        }
                        return true;
                    };
					DialogControl.Instance.StartCoroutine(DialogControl.Instance.openDialog(m_dlgBase));
				}
				break;
			}
		}
	}
}
