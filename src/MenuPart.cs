/*
 * Menu screen part: sets up menu sound and panel, keeps the common BGM playing, and turns button
 * names into sound, analytics and navigation actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuPart : PartBase {
	public override IEnumerator OnLoad()
	{
		Debug.Log("MenuPart:OnLoad()");
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Menu/SoundData", typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Menu/MenuUIPanel", typeof(GameObject)));
		yield return null;
	}

	public override void OnSetup()
	{
		Debug.Log("MenuPart:OnSetup()");
		GameObject akdata = InstantiateObject((int)IDParts.SOUND);
		SoundData asd = akdata.GetComponent<SoundData>();
		asd.SettingSoundData(eSoundPart.Part_0);
		InstantiateObject((int)IDParts.PANEL);
		// The common BGM is started only if it is not already playing, so music carried over from
		// another part continues without restarting.
		if (!SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0)) {
			SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
		}
	}

	public override void OnDelete()
	{
		Debug.Log("MenuPart:OnDelete()");
	}

	void Update()
	{
		if (!IsSetup()) { return; }
		// The Escape key is handled by looking up the BtnHome object and taking the same path as
		// pressing it.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			StartCoroutine(OnButton(GameObject.Find("BtnHome")));
		}
	}
	
	private IEnumerator OnButton(GameObject trg)
	{
		string gname = trg.name;
		// Routes on the GameObject name; every case plays a click sound, Home plays a different
		// sound ID from the rest, the web views open at 760x640, and unmatched names do nothing.
		switch(gname) {
		case "BtnHome":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
			PartControl.Instance.nextPart(ePart.Title);
			break;
		case "BtnFavorite":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			GAnalytics.LogEvent_Click("Select", "Menu OkiniriSakujyo");
			PartControl.Instance.nextPart(ePart.FavoriteDetail);
			break;
		case "BtnOtherApp":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			GAnalytics.LogEvent_Click("Select", "Menu SonotanoApuri");

			WebViewController.Instance.OpenWebView(UrlType.OtherApp, 760, 640);
			break;
		case "BtnForParent":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			GAnalytics.LogEvent_Click("Select", "Menu Outinokatahe");
			PartControl.Instance.nextPart(ePart.ForParent);
			break;
		case "BtnOption":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			GAnalytics.LogEvent_Click("Select", "Menu SoundSettei");
			PartControl.Instance.nextPart(ePart.Option);
			break;
		case "BtnHelp":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			GAnalytics.LogEvent_Click("Select", "Menu Asobikata");
			PartControl.Instance.nextPart(ePart.Tutorial);
			break;
		case "BtnContact":
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			GAnalytics.LogEvent_Click("Select", "Menu Otoiawase");
			
			WebViewController.Instance.OpenWebView(UrlType.Contact, 760, 640);
			break;
		}
		yield return null;
	}
}
