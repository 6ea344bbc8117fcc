/*
 * Recommendation dialog that scales itself when opening. It reports 1 for BtnExec and -1 for
 * BtnClose through Execution, after a sound.
 */
using UnityEngine;
using System.Collections;

public class DialogRecommend : DialogBase
{
	public override void OnCreate()
	{
	}

	public override void OnStartOpen()
	{
		// Check to resize dialog
		{
			float ratioW = ((float)Screen.width) / 1280.0f;
			float ratioH = 720.0f / ((float)Screen.height);
			// The scale is width/1280 times 720/height. A 1920×1080 screen gives 1.5 × 0.667 =
			// 1.0, and a 2560×1080 screen gives about 1.33.
			float ratioScale = ratioW * ratioH;
			
			transform.localScale = new Vector3(ratioScale, ratioScale, ratioScale);
		}
	}

	public override void OnStartClose()
	{
	}

	protected override IEnumerator OnButton(GameObject trigger)
	{
		switch(trigger.name)
		{
		case "BtnExec":
			
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
			
			m_result = 1;
			
			yield return StartCoroutine(Execution(m_result));
			break;
		
		case "BtnClose":
			
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
			
			m_result = -1;
			
			yield return StartCoroutine(Execution(m_result));
			break;
		}
	}
}
