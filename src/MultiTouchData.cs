/*
 * Tracks presses of one configured button and then picks a weighted random step from nodeList.
 * Init caches the button's UIButtonMessage, SetBtn points it at a target method and clears the
 * pressed flag, OnButton records presses up to touchCountMax, and GetTouchData draws the result.
 */
using UnityEngine;

[System.Serializable]
public class MultiTouchDataNode
{
	public ActionGameCoreStep	step;
	/// <summary>
	/// Relative weight in the draw in GetTouchData, 100 by default.
	/// </summary>
	public int					randomRate	= 100;
}

[System.Serializable]
public class MultiTouchData : MonoBehaviour
{
	//______________________________________________________________________
	//	フィールド定義
	//______________________________________________________________________
	[SerializeField] bool m_ResetFlag = false;

	public MultiTouchDataNode[]		nodeList;
	public UIButton					btnObj;
	private UIButtonMessage			btnMsg;
	private bool					btnFlag;
	private int						touchCount;
	/// <summary>
	/// A negative value means presses are not limited or counted.
	/// </summary>
	public int						touchCountMax = -1;

	//______________________________________________________________________
	//	パブリック関数群
	//______________________________________________________________________
	public void ResetTouchCount()
	{
		touchCount = 0;
	}

	//-----------------------------------------------
	//	メンバ変数の初期化
	public void Init()
	{
		if(btnObj != null)
		{
			btnMsg		= btnObj.GetComponent<UIButtonMessage>();
		}

		btnFlag	= false;
		touchCount	= 0;
	}

	//-----------------------------------------------
	//	ターゲット設定
	public void SetBtn(GameObject target, string functionName, UIButtonMessage.Trigger trigger)
	{
		btnFlag		= false;

		// Without the UIButtonMessage cached by Init, the button is left untouched.
		if(btnMsg != null)
		{
			btnObj.gameObject.SetActive(true);
			btnObj.isEnabled = true;
			btnMsg.target			= target;	// 呼び出し先Object
			btnMsg.functionName		= functionName;	// 呼び出し先Funcname
			btnMsg.trigger			= trigger;	// いつ呼ぶか
		}

		if((touchCount > touchCountMax) && (m_ResetFlag == true))
		{
			touchCount = 0;
		}
	}

	//-----------------------------------------------
	//	設定するボタン(指定GameObject)が押された時
	public void OnButton(GameObject trg)
	{
		if(btnMsg != null)
		{
			if(trg.GetInstanceID() == btnObj.gameObject.GetInstanceID())
			{
				// With a limit of 3, presses one to three set the flag while it is clear; at a
				// count of 3 the next press raises it to 4 without setting the flag, and later
				// presses change nothing until SetBtn resets the count when m_ResetFlag is on.
				if(touchCountMax < 0)
				{
					btnFlag = true;
				}
				else if((touchCount < touchCountMax) && (btnFlag == false))
				{
					++touchCount;
					btnFlag = true;
				}
				else if((touchCount >= touchCountMax) && (touchCount < (touchCountMax + 1)) && (btnFlag == false))
				{
					++touchCount;
				}
			}
		}
	}

	//-----------------------------------------------
	//	設定するボタン(指定GameObject)が押されたか確認用
	public bool IsTouch()
	{
		return btnFlag;
	}

	//-----------------------------------------------
	//  ボタンを押した結果取得用
	public MultiTouchDataNode GetTouchData()
	{
		MultiTouchDataNode ret = null;

		if((nodeList != null) && (nodeList.Length > 0))
		{
			int total = 0;

			for(int i = 0; i < nodeList.Length; ++i)
			{
				if(nodeList[i] == null)
					continue;

				total += nodeList[i].randomRate;
			}

			if(total > 0)
			{
				// Draws 0 to total minus 1 and subtracts weights in order: with weights 100 and
				// 300, a draw of 250 leaves 150 after the first and goes negative at the second,
				// so the second node wins. Null entries are skipped, and a zero total returns
				// null.
				int rate = Random.Range(0, total);

				for(int i = 0; i < nodeList.Length; ++i)
				{
					if(nodeList[i] == null)
						continue;

					rate -= nodeList[i].randomRate;

					if(rate < 0)
						return nodeList[i];
				}
			}
		}

		return ret;
	}
}
