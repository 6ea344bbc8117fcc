/*
 * Press-and-hold gate: on BtnExec the result is 1 only when the button reports a hold of at least
 * 3 seconds, and 0 otherwise.
 */
using UnityEngine;
using System.Collections;

public class DialogChildLock2 : DialogBase
{
	private UIButtonRepeatMessage m_btnRM;
	
	public override void OnCreate()
	{
	}

	public override void OnStartOpen()
	{
	}
	
	public override void OnStartClose()
	{
	}
	
	protected override IEnumerator OnButton(GameObject trigger)
	{
		switch(trigger.name)
		{
		case "BtnExec":
			// The component is looked up once and cached. Without it, m_result is left unchanged.
			if(m_btnRM == null)
			{
				m_btnRM = trigger.GetComponent<UIButtonRepeatMessage>();
			}
			
			if(m_btnRM != null)
			{
				if(m_btnRM.presedTimeReal >= 3f)
				{
					m_result = 1;
				}
				else
				{
					m_result = 0;
				}
			}
			break;
		}
		
		yield return StartCoroutine(base.OnButton(trigger));
	}
}
