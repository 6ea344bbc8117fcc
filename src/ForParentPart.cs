/*
 * Loads and shows the parents' screen panel with its sound data and keeps the common BGM playing.
 * After setup, Escape or the back button returns to the menu when the previous part was the menu,
 * and to the shop list otherwise.
 */
using UnityEngine;
using System.Collections;

public class ForParentPart : PartBase
{
    public override IEnumerator OnLoad()
    {
        Debug.Log("ForParentPart:OnLoad()");

        yield return StartCoroutine(LoadObjectAsync("Prefabs/ForParent/" + "SoundData",         typeof(GameObject)));
        yield return StartCoroutine(LoadObjectAsync("Prefabs/ForParent/" + "ForParentUIPanel",  typeof(GameObject)));

        yield return null;
    }

    public override void OnSetup()
    {
        Debug.Log("ForParentPart:OnSetup()");
        GameObject goSnd = InstantiateObject((int)IDParts.SOUND);
        SoundData   sd    = goSnd.GetComponent<SoundData>();
        sd.SettingSoundData(eSoundPart.Part_0);
        // The panel instance is not kept; only the sound data needs configuring.
        InstantiateObject((int)IDParts.PANEL);

        if (!SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0)) {
            SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
        }
    }

    public override void OnDelete()
    {
        Debug.Log("ForParentPart:OnDelete()");
    }

    private void Update() {
        // Input is ignored until setup completes, and Escape then acts as the BtnBack button.
        if (!IsSetup()) { return; }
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
            if (PartControl.Instance.oldPart == ePart.Menu) {
                PartControl.Instance.nextPart(ePart.Menu);
            }
            else {
                PartControl.Instance.nextPart(ePart.ShopList);
            }
            break;
        }
        yield return null;
    }
}
