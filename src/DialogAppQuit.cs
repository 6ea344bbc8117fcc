/*
 * Quit-confirmation dialog: the confirm button plays a sound, waits for the end of the frame and
 * asks the application to quit. The close button plays a different sound and waits until the
 * dialog controller has closed this dialog.
 */
using UnityEngine;
using System.Collections;

public class DialogAppQuit : DialogBase
{
	protected override IEnumerator OnButton(GameObject trigger)
	{
		switch(trigger.name)
		{
		case "ConfirmButton":
			
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			
			yield return new WaitForEndOfFrame();
			
			Application.Quit();
			break;

		case "Close_Button":
			
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
			
			yield return DialogControl.Instance.StartCoroutine(DialogControl.Instance.closeDialog(this));
			break;
		}
	}
	
	public override void OnCreate()
	{
	}

	public override void OnStartOpen()
	{
	}
	
	public override void OnOpen()
	{
	}

	public override void OnStartClose()
	{
	}

	public override void OnClose()
	{
	}
}
