/*
 * Shows tutorial pages as horizontal clip positions of one scroll panel. OnStartOpen scales the
 * dialog and returns to page 0. While nothing is dragging, Update eases the panel to the nearest
 * page and refreshes the page mark and arrow buttons. Arrow presses start MovePage, which disables
 * Input so that Update's snapping pauses while it animates to the adjacent page.
 */
using UnityEngine;
using System.Collections;

public class DialogTutorial : DialogBase 
{
	[SerializeField] private UIPanel m_scrollViewPanel;
	[SerializeField] private UIScrollView m_scrollView;
	[SerializeField] private UIDragScrollView m_dragScroll;
	[SerializeField] private SpringPanel m_springPanel;
	[SerializeField] private UIButton m_btnL;
	[SerializeField] private UIButton m_btnR;
	[SerializeField] private PageMarkRoot m_pageMark;
	/// <summary>
	/// Clip offset x of each page; the valid page index range is 0 to Length - 1.
	/// </summary>
	private float[] m_pagePosX = {
		0f,
		1250f,
		2500f
	};
	private int m_pageIndex;

	public override void OnCreate()
	{
		m_pageMark.Setup(m_pagePosX.Length);
	}

    public override void OnStartOpen()
    {
		float	scaleX = ((float)Screen.width / 1280f);
		float	scaleY = (720f / (float)Screen.height);

		// Width ratio times inverse height ratio: for 1280x1080 this gives 1.0 * 0.667 = 0.667.
		float	scale =  scaleX * scaleY;
	
		transform.localScale = new Vector3(scale, scale, scale);

		m_pageIndex = 0;
		m_pageMark.markIndex = m_pageIndex;

		// Position and clip offset move by opposite amounts, so the clip window stays put while it
		// shows the content at that offset.
		m_scrollViewPanel.transform.localPosition = new Vector3(-m_pagePosX[0], m_scrollViewPanel.transform.localPosition.y, m_scrollViewPanel.transform.localPosition.z);
		m_scrollViewPanel.clipOffset = new Vector2(m_pagePosX[0], m_scrollViewPanel.clipOffset.y);
	}
    public override void OnStartClose()
    {
    }

	void Update()
	{
		// ----
		if(isOpen && Input.enabled && Input.touchCount <= 0 && !Input.GetMouseButton(0) && !m_springPanel.enabled)
		{
			int count = 0;
			for(int i=0; i<m_pagePosX.Length; i++)
			{
				if(Mathf.Approximately(m_pagePosX[i], m_scrollViewPanel.clipOffset.x))
				{
					count++;
				}
			}
			// startPos is 0 only when the offset sits exactly on a page.
			int startPos = (count > 0) ? 0 : 1;

			int less = (m_pagePosX.Length - 1);
			// Picks the first page whose midpoint to the next page is at or past the offset, else
			// the last page. With pages 0, 1250 and 2500, an offset of 900 is above 625 but at
			// most 1875, so less is 1.
			for(int i=0; i<m_pagePosX.Length - 1; i++)
			{
				if(m_scrollViewPanel.clipOffset.x <= (m_pagePosX[i] + (m_pagePosX[i + 1] - m_pagePosX[i]) * 0.5f))
				{
					less = i;
					break;
				}
			}

			if(startPos != 0)
			{
				// Within 3 units the panel snaps exactly. Otherwise it moves 30% closer, so 900
				// heading toward 1250 becomes 1005.
				if((m_pagePosX[less] - 3f) <= m_scrollViewPanel.clipOffset.x && m_scrollViewPanel.clipOffset.x <= (m_pagePosX[less] + 3f))
				{
					m_pageIndex = less;
					m_scrollViewPanel.transform.localPosition = new Vector3(-m_pagePosX[less], m_scrollViewPanel.transform.localPosition.y, m_scrollViewPanel.transform.localPosition.z);
					m_scrollViewPanel.clipOffset = new Vector2(m_pagePosX[less], m_scrollViewPanel.clipOffset.y);
				}
				else
				{
					float	px = Mathf.Lerp(m_scrollViewPanel.clipOffset.x, m_pagePosX[less], 0.3f);
					m_scrollViewPanel.transform.localPosition = new Vector3(-px, m_scrollViewPanel.transform.localPosition.y, m_scrollViewPanel.transform.localPosition.z);
					m_scrollViewPanel.clipOffset = new Vector2(px, m_scrollViewPanel.clipOffset.y);
				}
			}
			else
			{
				// Already exactly on a page, e.g. after a drag or spring stopped there.
				m_pageIndex = less;
			}

			m_pageMark.markIndex = m_pageIndex;

			
			if(m_pageIndex <= 0)
			{
				// Checking activeSelf first avoids calling SetActive every frame.
				if(m_btnL.gameObject.activeSelf) 	m_btnL.gameObject.SetActive(false);
			}
			else
			{
				if(!m_btnL.gameObject.activeSelf) 	m_btnL.gameObject.SetActive(true);
			}
			
			if((m_pageIndex + 1) >= m_pagePosX.Length)
			{
				if(m_btnR.gameObject.activeSelf) 	m_btnR.gameObject.SetActive(false);
			}
			else
			{
				if(!m_btnR.gameObject.activeSelf) 	m_btnR.gameObject.SetActive(true);
			}

		}
	}

	//=========================================================================
	/** ボタンクリック通知 */
	protected override IEnumerator OnButton( GameObject trigger )
	{
		//------------------------------
		if( trigger.name == "BtnL" )
		{
			// MovePage is started but not awaited, so the base handler runs while the page
			// animates.
			StartCoroutine(MovePage(-1)) ;
		}
		//------------------------------
		else if( trigger.name == "BtnR" )
		{
			StartCoroutine(MovePage(1)) ;
		}
		//------------------------------
		yield return StartCoroutine(base.OnButton(trigger)) ;
	}



	//=========================================================================
	/// <summary>
	/// 実行
	/// </summary>
	protected override IEnumerator Execution( int result )
	{
		yield return StartCoroutine(base.Execution(result)) ;
	}
	
	

	//--------------------------------------------------------
	
	private	IEnumerator	MovePage(int dir)
	{
		Input.enabled = false;	// 入力停止
		m_dragScroll.enabled = false;
		m_springPanel.enabled = false;
		// Aiming the spring at its current position leaves it no motion pending.
		m_springPanel.target = m_springPanel.transform.localPosition;

		m_pageIndex += dir;
		// Because of the clamp, a press at either end just settles on the current page.
		if(m_pageIndex < 0)
		{
			m_pageIndex = 0;
		}
		if(m_pageIndex >= m_pagePosX.Length)
		{
			m_pageIndex = m_pagePosX.Length - 1;
		}


		// Moves 30% of the remaining distance each frame until within 3 units: going from 0 toward
		// 1250 gives 375, 637.5, 821.25.
		while(m_pagePosX[m_pageIndex] - 3f > m_scrollViewPanel.clipOffset.x || m_scrollViewPanel.clipOffset.x > m_pagePosX[m_pageIndex] + 3f)
		{
			float	px = Mathf.Lerp(m_scrollViewPanel.clipOffset.x, m_pagePosX[m_pageIndex], 0.3f);
			m_scrollViewPanel.transform.localPosition = new Vector3(-px, m_scrollViewPanel.transform.localPosition.y, m_scrollViewPanel.transform.localPosition.z);
			m_scrollViewPanel.clipOffset = new Vector2(px, m_scrollViewPanel.clipOffset.y);
			yield return null;
		}

		// The exact snap lets Update's next check find the offset on a page.
		m_scrollViewPanel.transform.localPosition = new Vector3(-m_pagePosX[m_pageIndex], m_scrollViewPanel.transform.localPosition.y, m_scrollViewPanel.transform.localPosition.z);
		m_scrollViewPanel.clipOffset = new Vector2(m_pagePosX[m_pageIndex], m_scrollViewPanel.clipOffset.y);
		yield return null;


		m_pageMark.markIndex = m_pageIndex;

		if(m_pageIndex <= 0)
		{
			m_btnL.gameObject.SetActive(false);
		}
		else
		{
			m_btnL.gameObject.SetActive(true);
		}

		if((m_pageIndex + 1) >= m_pagePosX.Length)
		{
			m_btnR.gameObject.SetActive(false);
		}
		else
		{
			m_btnR.gameObject.SetActive(true);
		}

		yield return null;

		m_dragScroll.enabled = true;
		Input.enabled = true;
	}

}
