/*
 * Shows a message from MessageResource in one of two layouts, picked by buttonNum, and turns
 * button presses into a result passed to Execution. Set messageID and buttonNum before opening,
 * since SetupObject reads them in OnStartOpen.
 */
using UnityEngine;
using System.Collections;
public class DialogYesNo : DialogBase
{
	[SerializeField]
	private	UILabel	m_label1;
	[SerializeField]
	private	UILabel	m_label2;

	[SerializeField]
	private	UIButton[]	m_btn1;
	[SerializeField]
	private	UIButton[]	m_btn2;

	private	int	m_msgID;
	/// <summary>
	/// Defaults to the two-button layout; any value of 1 or less selects the single-button layout.
	/// </summary>
	private	int	m_btnNum = 2;

	
	public int messageID { set { m_msgID = value; } }
	public int buttonNum { set { m_btnNum = value; } }

	
	//=========================================================================
	/* サイズ調整完了 */
	public override void OnCreate()
	{
	}
	/* サイズ調整完了 */
	public override void OnStartOpen()
	{
		SetupObject() ;
	}
	public override void OnStartClose()
	{
	}

	
	
	//=========================================================================
	/// <summary>
	/// オブジェクト設定
	/// </summary>
	private	void	SetupObject()
	{
		// The message is read on each open, so a changed messageID shows on the next open.
		string	msg = MessageResource.Instance.getMessage(m_msgID);

		// One layout is filled and shown while the other is blanked and hidden; null entries in
		// either button array are skipped.
		if(m_btnNum <= 1)
		{
			m_label1.text = msg;
			foreach(UIButton mm in m_btn1)
			{
				if(mm == null)
					continue;

				mm.gameObject.SetActive(true);
			}

			m_label2.text = string.Empty;
			foreach(UIButton mm in m_btn2)
			{
				if(mm == null)
					continue;

				mm.gameObject.SetActive(false);
			}
		}
		else
		{
			m_label1.text = string.Empty;
			foreach(UIButton mm in m_btn1)
			{
				if(mm == null)
					continue;

				mm.gameObject.SetActive(false);
			}

			
			m_label2.text = msg;
			foreach(UIButton mm in m_btn2)
			{
				if(mm == null)
					continue;

				mm.gameObject.SetActive(true);
			}
		}
	}

	

	//=========================================================================
	/** ボタンクリック通知 */
	protected override IEnumerator OnButton( GameObject trigger )
	{
		//------------------------------
		if( trigger.name == "BtnYes" )
		{
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);

			// Yes and Close both report 1; No reports -1.
			m_result = 1;

			// Execution is awaited before base.OnButton, which runs for every trigger, including
			// unmatched names.
			yield return StartCoroutine(Execution(m_result)) ;
		}
		//------------------------------
		else if( trigger.name == "BtnClose" )
		{
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);

			m_result = 1;

			yield return StartCoroutine(Execution(m_result)) ;
		}
		//------------------------------
		else if( trigger.name == "BtnNo" )
		{
			SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);

			m_result = -1;

			yield return StartCoroutine(Execution(m_result)) ;
		}
		//------------------------------
		yield return StartCoroutine(base.OnButton(trigger)) ;
	}
}
