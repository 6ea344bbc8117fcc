using UnityEngine;
using System.Collections;

/// <summary>
/// How-to-play screen: shows the paged tutorial dialog and returns to the menu once it has closed
/// (its close button or the back key).
/// </summary>
public class TutorialPart : PartBase
{
	private DialogTutorial m_dlgTutorial;
	private bool m_nextFlag;

	public override IEnumerator OnLoad()
	{
		Debug.Log("TutorialPart:OnLoad()");
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Tutorial/SoundData", typeof(GameObject)));
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Dialog/DialogTutorial_Panel", typeof(GameObject)));
		yield return null;
	}

	public override void OnSetup()
	{
		Debug.Log("TutorialPart:OnSetup()");
		GameObject akdata = InstantiateObject(0);
		SoundData asd = akdata.GetComponent<SoundData>();
		asd.SettingSoundData(eSoundPart.Part_0);

		GameObject go = InstantiateObject(1);
		m_dlgTutorial = go.GetComponent<DialogTutorial>();
		m_dlgTutorial.Init();
		m_nextFlag = false;
		DialogControl.Instance.StartCoroutine(DialogControl.Instance.openDialog(m_dlgTutorial));

		if (!SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0)) {
			SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
		}
	}

	public override void OnDelete()
	{
		Debug.Log("TutorialPart:OnDelete()");
	}

	void Update()
	{
		if (!IsSetup() || m_nextFlag) { return; }
		if (!m_dlgTutorial.isOpen) {
			m_nextFlag = true;
			PartControl.Instance.nextPart(ePart.Menu);
			return;
		}
		// The back key closes the dialog (not while it animates or a page moves); the menu follows.
		if (Input.GetKeyUp(KeyCode.Escape) && Input.enabled && !m_dlgTutorial.isPlayingAnimation()) {
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
			DialogControl.Instance.StartCoroutine(DialogControl.Instance.closeDialog(m_dlgTutorial));
		}
	}
}
