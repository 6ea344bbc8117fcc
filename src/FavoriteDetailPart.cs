/*
 * Builds the favorites screen. OnLoad loads the sound, panel and dialog prefabs, plus one UI atlas
 * for each distinct pack among the saved favorites. OnSetup instantiates them and hands the
 * atlases and dialog to FavoriteDetailRoot, which lays out the entries. After setup, Escape or the
 * back button leads to the menu, and any other button is passed on as a delete request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FavoriteDetailPart : PartBase
{
    private FavoriteDetailRoot						m_fdr = null;
    private Dictionary<string, UIAtlas>				m_uiAtlas = null;
    private DialogYesNo                             m_dlgBase = null;

    public override IEnumerator OnLoad()
    {
        Debug.Log("FavoriteDetailPart:OnLoad()");
        List<GlobalGameData.FavoriteItemData> favoriteList = GlobalGameData.Instance.GetFavoriteList();

        yield return StartCoroutine(LoadObjectAsync("Prefabs/FavoriteDetail/" + "SoundData",               typeof(GameObject)));
        yield return StartCoroutine(LoadObjectAsync("Prefabs/FavoriteDetail/" + "FavoriteDetailUIPanel",   typeof(GameObject)));
        yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/" + "DialogBase_Panel",                 typeof(GameObject)));

        m_uiAtlas = new Dictionary<string, UIAtlas>();
        // Favorites with no pack data are skipped. Packs that share an atlas path load it only
        // once, so the dictionary holds at most one atlas per path.
        for (int i=0; i<favoriteList.Count; i++) {
            GamePackData gpd = GlobalGameData.Instance.GetGamePackData(favoriteList[i].gpType);
            if (gpd == null) continue;
            if (m_uiAtlas.ContainsKey(gpd.uiAtlasPath)) continue;
            // Atlases go through the unregistered loader, so they get no instantiate index and are
            // reached only through m_uiAtlas.
            yield return StartCoroutine(LoadObjectAsync_UnRegistered(gpd.uiAtlasPath, typeof(GameObject)));
            UnityEngine.Object outObj = GetLoadObject_UnRegistered(gpd.uiAtlasPath);
            m_uiAtlas.Add(gpd.uiAtlasPath, ((GameObject)outObj).GetComponent<UIAtlas>());
        }

        yield return null;
    }

    public override void OnSetup()
    {
        Debug.Log("FavoriteDetailPart:OnSetup()");
        // The instantiate indices follow load order: sound, dialog, panel.
        GameObject goSnd = InstantiateObject((int)IDParts.SOUND);
        SoundData   sd    = goSnd.GetComponent<SoundData>();
        sd.SettingSoundData(eSoundPart.Part_0);

        GameObject goDlg = InstantiateObject((int)IDParts.DIALOG);
        m_dlgBase = goDlg.GetComponent<DialogYesNo>();
        m_dlgBase.Init();

        GameObject go = InstantiateObject((int)IDParts.PANEL);
        m_fdr = go.GetComponent<FavoriteDetailRoot>();
        m_fdr.uiAtlas   = m_uiAtlas;
        m_fdr.dlgBase   = m_dlgBase;
        m_fdr.Init();

        // The saved flag makes this one-button notice appear only on the first visit. The flag is
        // saved before the dialog opens, and the callback just returns true.
        if (!GlobalGameData.Instance.LoadFavoriteScreenFast()) {
            GlobalGameData.Instance.SaveFavoriteScreenFast(true);
            m_dlgBase.messageID = 2040;
            m_dlgBase.buttonNum = 1;
            m_dlgBase.onExecution = (int result)=>{
                return true;
            };
            DialogControl.Instance.StartCoroutine(DialogControl.Instance.openDialog(m_dlgBase));
        }

        // BGM starts only if it is not already playing, so music carries over from the previous
        // screen.
        if (!SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0)) {
            SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
        }
    }

    public override void OnDelete()
    {
        Debug.Log("FavoriteDetailPart:OnDelete()");
    }

    private void Update() {
        if (!IsSetup()) { return; }
        // Escape is handled as a press of the object named BtnBack.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            StartCoroutine(
                OnButton(GameObject.Find("BtnBack"))
            );
        }
    }

    private IEnumerator OnButton(GameObject trg) {
        switch(trg.name) {
        case "BtnBack":
            SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
            PartControl.Instance.nextPart(ePart.Menu);
            break;
        // Any button other than BtnBack is treated as a favorite delete button and matched by its
        // name.
        default:
            m_fdr.DeleteFavorite(trg);
            break;
        }
        yield return null;
    }
}
