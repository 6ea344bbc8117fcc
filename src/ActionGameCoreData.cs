/*
 * Describes one step of a scripted action and runs it as a coroutine. RunProcess first performs
 * the configured start actions: fade-out, analytics event, object activation, Spine animations,
 * panel sorting orders, tweens, button wiring, sound, SendMessage and a UnityEvent. It then waits,
 * in a fixed order, for whichever of Spine, tweens, sound, a button press, a multi-touch press and
 * a SendMessage reply are enabled and flagged. Init must run before the first start, because it
 * builds the tween lists and looks up the button message component. m_execute is non-empty while
 * the coroutine runs, and a multi-touch press or SendMessage reply can set m_gotoStep, which
 * callers read after the step ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionGameCoreData : MonoBehaviour
{
	// 定義
	//----------------------
	public delegate void OnResultDelegate(ActionGameCoreData agcd);
	/// <summary>
	/// Matches the name of OnReturnSendMessage, the handler a SendMessage receiver calls to end the
	/// reply wait.
	/// </summary>
	public const string RERURN_MESSAGE_FUNCNAME = "OnReturnSendMessage";
	
	//--------------------------------------------------------------------
	// クラス：変数
	//--------------------------------------------------------------------
	[Tooltip("GameObject Active : Enable")]
	[Space(15)]
	[SerializeField] private GameObject	[]	m_goEnableList				= null;
	[Tooltip("GameObject Active : Disable")]
	[SerializeField] private GameObject	[]	m_goDisableList				= null;

	[Tooltip("anime : Time")]
	[SerializeField] private float			m_animTime					= -1;
	[Tooltip("Play Spine : spine data")]
	[Space(15)]
	[SerializeField] private SkeletonAnimation		m_spineObj					= null;
	[Tooltip("Play Spine : anime data")]
	[SerializeField] private ActionSpineData[]	m_spineAnim					= null;
	[Tooltip("Play Spine : wait end-anime")]
	[SerializeField] private bool			m_spineWaitFlag				= false;
	/// <summary>
	/// m_sortingOrder is applied to the Spine renderer only when both this and m_LayerChangeFlag
	/// are set and a Spine object exists.
	/// </summary>
	[SerializeField] private bool			m_frontLayer				= false;
	[Space(15)]
	[SerializeField] private int			m_sortingOrder				= 1;
	[SerializeField] private bool			m_LayerChangeFlag			= false;

	[SerializeField]
	[Tooltip("UI Panel : sortingOrder")]
	[Space(15)]
	private UIPanel []						m_panelSortingOrderList;
	[Tooltip("UI Panel : sortingOrder")]
	[SerializeField] private int []			m_panelSortingOrder;

	[Tooltip("Tween : GameObject")]
	[SerializeField]
	[Space(15)]
	private GameObject		[]				m_tweenObj					= null;
	[SerializeField]
	[Tooltip("Tween : x!x!x! 無効(invalid) x!x!x! wait end")]
	private bool							m_tweenWaitFlag				= false;
	[Tooltip("Tween : Group(-1=all,0...=No.)")]
	[SerializeField] private int			m_tweenGroup				= -1;
	[Tooltip("Tween : wait end")]
	[SerializeField] private bool			m_tweenWaitNewFlag			= false;
	
	/// <summary>
	/// Built by Init. UITweeners are kept in delay order, and an object holding any TweenAnimation
	/// contributes no UITweeners.
	/// </summary>
	private List<UITweener>					m_tweenList					= null;
	private List<TweenAnimation>			m_tweenAnimList				= null;

	
	[Space(15)]
	[SerializeField]
	[Tooltip("Touch : touch(message) GameObject")]
	private UIButton						m_touchMsgObj				= null;
	/// <summary>
	/// Found on m_touchMsgObj by Init. Without it the button is never wired, so a touch wait can
	/// end only through its time limit.
	/// </summary>
	private UIButtonMessage					m_touchBtnMsg				= null;
	[SerializeField] private UIButtonMessage.Trigger	m_touchTrigger	= UIButtonMessage.Trigger.OnPress;
	[Tooltip("Touch : wait touch(flag)")]
	[SerializeField] private bool			m_touchWaitFlag				= true;
	[SerializeField]
	[Tooltip("Touch : wait touch( Max Time )")]
	private float							m_touchWaitTimeMax			= -1;
	/// <summary>
	/// Set by OnButton when the configured button sends its message; cleared by Init and again when
	/// the button is wired.
	/// </summary>
	private bool							m_touchBtnFlag				= false;
	
	[Space(15)]
	[SerializeField]
	[Tooltip("Multi Touch : touch(message) GameObject")]
	private MultiTouchData	[]				m_multiTouchData			= null;
	[Tooltip("Multi Touch : wait touch(flag)")]
	[SerializeField] private bool			m_multiTouchWaitFlag		= false;
	[Tooltip("Multi Touch : wait touch( Max Time )")]
	[SerializeField] private float			m_multiTouchWaitTimeMax		= -1f;

	[Tooltip("Sound : Sound Type(eSoundType)")]
	[Space(15)]
	[SerializeField] private eSoundType		m_sndType					= eSoundType.NUMMAX;
	[Tooltip("Sound : Sound Part(eSoundPart)")]
	[SerializeField] private eSoundPart		m_sndPart					= eSoundPart.Part_Invalid;
	[Tooltip("Sound : Sound ID(eSoundID)")]
	[SerializeField] private eSoundID		m_sndID						= eSoundID.ID_Invalid;
	[Tooltip("Sound : Play or Stop ??")]
	[SerializeField] private bool			m_sndStopFlag				= false;
	[Tooltip("Sound : Sound Fade(sec time)")]
	[SerializeField] private float			m_sndFadeTime				= 0;
	[Tooltip("Sound : wait touch(flag)")]
	[SerializeField] private bool			m_sndWaitFlag				= false;
	
	[Tooltip("Skip Step : Skip Time(sec time)")]
	[SerializeField] private float			m_NextStepTime				= -1;
	[Tooltip("Skip Step : On or Off(flag)")]
	[SerializeField] 
	[Space(15)]
	private bool							m_NextStepFlag				= false;
	[Space(15)]
	[SerializeField] private GameObject		m_GuideObj					= null;
	[SerializeField] private float			m_GuideMaxTime				= 0f;
	
	[SerializeField]
	[Tooltip("SendMessage : Destination GameObject")]
	[Space(15)]
	private GameObject						m_sendMsgObject				= null;
	[SerializeField]
	[Tooltip("SendMessage : function(string)")]
	private string							m_sendMsgFunction			= null;
	[Tooltip("SendMessage : wait return")]
	[SerializeField] private bool			m_sendMsgWaitFlag			= true;
	[Tooltip("SendMessage : return-List(ActionGameCoreStep)")]
	[SerializeField] private ActionGameCoreStep []		m_sendMsgResult	= null;
	/// <summary>
	/// Set by OnReturnSendMessage; RunProcess waits on it when sendMsgWaitFlag is set.
	/// </summary>
	private bool							m_sendMsgReturnFlag			= false;

	[SerializeField] private UnityEngine.Events.UnityEvent	m_eventCallFunc;


	[Space(15)]
	[SerializeField] private bool			m_loadingON					= false;
	[SerializeField] private bool			m_loadingOFF				= false;
	/// <summary>
	/// Frames to wait before fading back in. When this step also started the fade-out, counting
	/// starts at 1, e.g. a value of 3 waits two frames instead of three.
	/// </summary>
	[SerializeField] private int			m_loadingWaitOffFrame		= 0;
	
	[Space(15)]
	[SerializeField] private bool			m_gaFlag					= false;
	[SerializeField] private string			m_gaAction					= null;
	[SerializeField] private string			m_gaLabel					= null;
	[SerializeField] private long			m_gaNum						= -1;

	// フラグ
	private float							m_AoutSkipTime				= 0;
	private float							m_timer						= 0;
	private bool					 		m_startFlag					= false;
	
	/// <summary>
	/// Result of the step: set by a multi-touch press or a SendMessage reply, and cleared at the
	/// start of each run.
	/// </summary>
	private ActionGameCoreStep				m_gotoStep					= null;
	
	
	// 実行待ち
	private List<Coroutine>					m_execute					= new List<Coroutine>();
	
	
	
	//--------------------------------------------------------------------
	// クラス：プロパティ
	//--------------------------------------------------------------------
	
	//-------------------
	// データ
	//-------------------
	//! 時間
	public float animTime
	{
		get
		{
			return m_animTime;
		}
	}
	
	//! 実行フラグ
	public bool startFlag
	{
		get
		{
			return m_startFlag;
		}
		protected set
		{
			m_startFlag	= value;
		}
	}
	
	
	//! EnableList
	public void SetEnableList(int index, GameObject go)
	{
		// Writes straight into the serialized array, so the index must lie within its length.
		m_goEnableList[index]	= go;
	}
	
	
	//! DisableList
	public void SetDisableList(int index, GameObject go)
	{
		m_goDisableList[index]	= go;
	}
	
	
	
	//-------------------
	// アニメーション：spine
	//-------------------
	//! Spineアニメを待つか
	public bool spineWaitFlag
	{
		get
		{
			return m_spineWaitFlag;
		}
	}
	
	//! spine使用
	public bool spineEnabled
	{
		get
		{
			return (m_spineObj == null) ? false : true;
		}
	}
	
	public void SetSpineObj(SkeletonAnimation skeleton)
	{
		m_spineObj = skeleton;
	}
	
	public bool frontLayer
	{
		get
		{
			return m_frontLayer;
		}
	}
		
	public bool LayerChangeFlag
	{
		get
		{
			return m_LayerChangeFlag;
		}
	}
	
	//-------------------
	// アニメーション：Tween
	//-------------------
	//! Tweenを待つか
	public bool tweenWaitFlag
	{
		get
		{
			// Reports m_tweenWaitNewFlag, which is what RunProcess uses to decide whether to wait
			// for tweens.
			return m_tweenWaitNewFlag;
		}
	}
	
	//! Tween使用
	public bool tweenEnabled
	{
		get
		{
			return (m_tweenObj == null || m_tweenObj.Length <= 0) ? false : true;
		}
	}
	
	
	//-------------------
	// タッチ
	//-------------------
	//! タッチするか
	public bool touchWaitFlag
	{
		get
		{
			return m_touchWaitFlag;
		}
	}
	
	//! タッチ使用
	public bool touchEnabled
	{
		get
		{
			return (m_touchMsgObj == null) ? false : true;
		}
	}
	
	
	
	
	public void SetMultiTouchData(int index, MultiTouchData multiTouchData)
	{
		m_multiTouchData[index]	= multiTouchData;
	}

	//! タッチするか
	public bool multiTouchWaitFlag
	{
		get
		{
			return m_multiTouchWaitFlag;
		}
	}
	
	//! タッチ使用
	public bool multiTouchEnabled
	{
		get
		{
			return (m_multiTouchData == null || m_multiTouchData.Length <= 0) ? false : true;
		}
	}
	
	//! タッチ
	public bool multiTouchPress
	{
		get
		{
			// True when any entry reports a touch; every entry is checked without stopping at the
			// first hit.
			bool ret	= false;
			
			if(multiTouchEnabled)
			{
				for(int i=0; i<m_multiTouchData.Length; i++)
				{
					if(m_multiTouchData[i].IsTouch())
					{
						ret	= true;
					}
				}
			}
			return ret;
		}
	}
	
	
	/// <summary>
	/// Takes the touch data of the last touched entry. m_gotoStep is overwritten whenever such data
	/// exists, even with a null step, and true is returned only for a non-null step.
	/// </summary>
	public bool multiTouchSetupGoto()
	{
		bool	ret					= false;
		if(multiTouchEnabled)
		{
			// ヒットしているかチェック
			bool	hit				= false;
			MultiTouchDataNode		mtdn	= null;
			for(int i=0; i<m_multiTouchData.Length; i++)
			{
				if(m_multiTouchData[i].IsTouch())
				{
					hit		= true;
					mtdn	= m_multiTouchData[i].GetTouchData();
				}
			}
			
			// ジャンプ先
			if(mtdn != null)
			{
				m_gotoStep	= mtdn.step;
				if(mtdn.step != null)
				{
					ret		= true;
				}
			}
		}
		return ret;
	}
	
	
	//-------------------
	// サウンド
	//-------------------
	public void SetSndId(eSoundID id)
	{
		this.m_sndID = id;
	}

	//! サウンドを待つか
	public bool sndWaitFlag
	{
		get
		{
			return m_sndWaitFlag;
		}
	}
	
	//! サウンド使用
	public bool sndEnabled
	{
		get
		{
			return (m_sndType == eSoundType.NUMMAX) ? false : true;
		}
	}
	
	
	//-------------------
	// スキップ
	//-------------------
	//! スキップのフラグ
	public bool GetSkipTimeFlag
	{
		get
		{
			return m_NextStepFlag;
		}
	}
	
	//! スキップの時間
	public float GetSkipTimeMax
	{
		get
		{
			return m_NextStepTime;
		}
	}
	//! ガイドオブジェ取得
	public GameObject GetGuideObj
	{
		get
		{
			return m_GuideObj;
		}
	}
	//! ガイド最大時間取得
	public float GetGuideMaxTime
	{
		get
		{
			return m_GuideMaxTime;
		}
	}
	
	
	//-------------------
	// Message
	//-------------------
	public void SetSendMsgResult(int index, ActionGameCoreStep step)
	{
		// Writes straight into the serialized array, so the index must lie within its length.
		m_sendMsgResult[index]	= step;
	}
	
	//! SendMessageの戻りを待つか
	public bool sendMsgWaitFlag
	{
		get
		{
			return m_sendMsgWaitFlag;
		}
	}
	
	//! SendMessage使用
	public bool sendMsgEnabled
	{
		get
		{
			// Needs both a target object and a non-empty function name.
			return ((m_sendMsgObject != null) && !string.IsNullOrEmpty(m_sendMsgFunction)) ? true : false;
		}
	}
	
	public float GetAoutSkipTime
	{
		get
		{
			return m_AoutSkipTime;
		}
	}
	
	public float SetAoutSkipTime
	{
		set
		{
			m_AoutSkipTime = value;
		}
	}
	
	public float timer
	{
		set
		{
			m_timer = value;
		}
	}
	
	//-------------------
	// 初期化
	//-------------------
	//! 初期化
	public void Init()
	{
		
		// Tween
		m_tweenList			= new List<UITweener>();
		// The lists are rebuilt on every call, so a later Init picks up changes to m_tweenObj or
		// m_tweenGroup.
		m_tweenAnimList		= new List<TweenAnimation>();
		if(m_tweenObj != null)
		{
			for(int i=0; i<m_tweenObj.Length; i++)
			{
				if(m_tweenObj[i] == null)
				{
					continue;
				}
				
				int		befCount	= m_tweenAnimList.Count;
				m_tweenAnimList		= GetTweenAnimationList(m_tweenAnimList, m_tweenObj[i]);
				int		aftCount	= m_tweenAnimList.Count;
				
				// Any TweenAnimation on an object makes it count only for TweenAnimation. For
				// example, an object with one TweenAnimation and two UITweeners adds one entry and
				// no tweeners.
				if(aftCount - befCount > 0)
				{
					// TweenAnimationなので分けない
					continue;
				}
				
				m_tweenList	= GetUITweenList(m_tweenList, m_tweenObj[i], m_tweenGroup);
			}

			// 待ち時間の短い順に並び直す
			m_tweenList		= SortUITweenList(m_tweenList);
		}

		// Button
		if(m_touchMsgObj != null)
		{
			m_touchBtnMsg	= m_touchMsgObj.GetComponent<UIButtonMessage>();
		}
		// Cleared so that a press from an earlier run does not end the next touch wait at once.
		m_touchBtnFlag	= false;
		
		// MultiButton
		if(m_multiTouchData != null)
		{
			for(int i=0; i<m_multiTouchData.Length; i++)
			{
				if(m_multiTouchData[i] == null)
				{
					continue;
				}
				
				m_multiTouchData[i].Init();
			}
		}
		
		// SendMessage
		m_sendMsgReturnFlag	= false;
		
		// ClearFlag resets startFlag and empties m_execute, so isRunProcess reads false
		// afterwards.
		ClearFlag();
	}
	
	//! フラグクリア
	public void ClearFlag()
	{
		startFlag	= false;		// 開始

		m_execute.Clear();
	}
	
	
	//--------------------------------------------------------------------
	// クラス：実行系
	//--------------------------------------------------------------------

	//! 実行終了待ちフラグ
	public bool isRunProcess
	{
		get
		{
			return m_execute.Count > 0;
		}
	}
	
	//! 実行処理開始
	public void StartRunProcess(OnResultDelegate onResult)
	{
		// 開始
		startFlag	= true;

		// ダブり
		if(m_execute.Count >= 1)
		{
			// startFlag is set before this check, so a second call while running still marks the
			// step started but launches no second coroutine.
			return;
		}
		
		// タップ開始
		Coroutine	coroutine	= StartCoroutine(RunProcess(onResult));
		m_execute.Add(coroutine);
	}
	
	//! 実行処理終了
	public void StopRunProcess()
	{
		// Stops every coroutine on this component, including fade and WaitSkip coroutines started
		// from it.
		StopAllCoroutines();
		m_execute.Clear();
	}
	
	//! 実行の結果を取得
	public ActionGameCoreStep GetRunResult_GotoStep()
	{
		return m_gotoStep;
	}
	
	//! 推奨しない疑似Frameを貼る
	public void SetGotoStep(ActionGameCoreStep step)
	{
		m_gotoStep = step;
	}
	
	
	//--------------------------------------------------------------------
	//! @brief 実行
	//--------------------------------------------------------------------
	private IEnumerator RunProcess(OnResultDelegate onResult)
	{
		// Cleared at the start so that a jump from an earlier run is not reported again.
		m_gotoStep	= null;
		float runTime = 0;
		
		//-------------------
		// 0.5.リセット
		//-------------------
		if (m_loadingON)
		{
			StartCoroutine(TransactionFade.Instance.startFadeOut());
			TransactionFade.Instance.progressEnable	= false;
			TransactionFade.Instance.progressValue	= 0f;
		}

		//-------------------
		// Google Analytics
		//-------------------
		if (m_gaFlag == true)
		{
			if (!string.IsNullOrEmpty( m_gaAction ) &&
				!string.IsNullOrEmpty( m_gaLabel )
			 )
			{
				// Logged only when both the action and the label are non-empty.
				GAnalytics.LogEvent_Game(m_gaAction, m_gaLabel, m_gaNum );
			}
		}
		
		//-------------------
		// 0.GameObjActive
		//-------------------
		if(m_goEnableList != null)
		{
			for(int i=0; i<m_goEnableList.Length; i++)
			{
				if(m_goEnableList[i] == null)
				{
					continue;
				}
		
				m_goEnableList[i].SetActive(true);
			}
		}
		if(m_goDisableList != null)
		{
			for(int i=0; i<m_goDisableList.Length; i++)
			{
				if(m_goDisableList[i] == null)
				{
					continue;
				}
		
				m_goDisableList[i].SetActive(false);
			}
		}
		
		//-------------------
		// 1.開始処理
		//-------------------
		// 1.1.Spine
		if(spineEnabled && m_spineAnim != null)
		{
			for(int i=0; i<m_spineAnim.Length; i++)
			{
				if(m_spineAnim[i] == null)
				{
					continue;
				}
				
				m_spineAnim[i].SetupSpine(m_spineObj);
			}
		}
		if (frontLayer && LayerChangeFlag && m_spineObj != null)
		{
			m_spineObj.GetComponent<MeshRenderer>().sortingOrder	= m_sortingOrder;
		}
		
		// 1.2.Panel
		if(m_panelSortingOrderList != null && m_panelSortingOrder != null)
		{
			// Panels and orders are paired by index and stop at the shorter array, e.g. 3 panels
			// and 2 orders set only the first two panels.
			for(int i=0; i<m_panelSortingOrderList.Length && i<m_panelSortingOrder.Length; i++)
			{
				m_panelSortingOrderList[i].sortingOrder = m_panelSortingOrder[i];
			}
		}

		
		// 1.3.Tween
		if(tweenEnabled)
		{
			foreach (var t in m_tweenList)
			{
				// Each tweener is disabled and reset before playing forward, so one that already
				// ran restarts from its beginning.
				t.enabled = false;
				t.ResetToBeginning();
				t.Play(true);
			}

			foreach (var t in m_tweenAnimList)
			{
				t.Play(m_tweenGroup);
			}
		}
		
		// 1.4.button
		if(touchEnabled)
		{
			m_touchBtnFlag = false;
			if(m_touchBtnMsg != null)
			{
				// The button is activated and set to send OnButton to this object on the
				// configured trigger, which is how m_touchBtnFlag later becomes true.
				m_touchMsgObj.gameObject.SetActive(true);
				m_touchMsgObj.isEnabled		= true;
				m_touchBtnMsg.target		= gameObject;
				m_touchBtnMsg.functionName	= "OnButton";
				m_touchBtnMsg.trigger		= m_touchTrigger;
			}
		}
		
		// 1.4.5.MultiBotton
		if(multiTouchEnabled)
		{
			for(int i=0; i<m_multiTouchData.Length; i++)
			{
				if(m_multiTouchData[i] == null)
				{
					continue;
				}
				
				// OnButton 基本的にコピーでボタン止まる機能を加えてないので使って下さい。
				m_multiTouchData[i].SetBtn(gameObject, "OnButton", UIButtonMessage.Trigger.OnPress);
			}
		}
		
		// 1.5.Sound
		if(sndEnabled)
		{
			if(m_sndStopFlag)
			{
				// 停止
				SoundControl.Instance.Stop_SoundID(m_sndType, m_sndPart, m_sndID, m_sndFadeTime);
			}
			else
			{
				// A BGM already playing with this ID is left alone so it does not restart. Other
				// sound types are played every time.
				if(m_sndType == eSoundType.BGM)
				{
					if(!SoundControl.Instance.IsPlay_SoundID(m_sndType, m_sndPart, m_sndID))
					{
						// 再生
						SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID, m_sndFadeTime);
					}
				}
				else
				{
					SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID, m_sndFadeTime);
				}
			}
		}
		
		// 1.6.SendMessage
		if(sendMsgEnabled)
		{
			m_sendMsgReturnFlag	= false;
			// The receiver gets this GameObject and ends the reply wait by calling
			// OnReturnSendMessage with a result index. With no receiver, the call is ignored.
			m_sendMsgObject.SendMessage(m_sendMsgFunction, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		// 1.7.Event
		if ( m_eventCallFunc != null )
		{
			m_eventCallFunc.Invoke();
		}


		// 2.再生中の判定
		//--------------------
		//-------------------
		// 2.1.Spine
		if(spineEnabled && spineWaitFlag)
		{
			bool	flag	= true;
					// The first check comes a frame after the animations were set up. The loop
					// exits one frame after every non-null animation reports its end.
					yield return null;
					runTime	+= Time.deltaTime;
			while(flag)
			{
				flag		= false;
				if(m_spineAnim != null)
				{
					for(int i=0; i<m_spineAnim.Length; i++)
					{
						if(m_spineAnim[i] == null)
						{
							continue;
						}
						
						if(!m_spineAnim[i].isEndAnim)
						{
							flag	= true;
						}
					}
				}

				yield return null;
				runTime	+= Time.deltaTime;
			}
		}
		
		//-------------------
		// 2.2.Tween
		if(tweenEnabled && tweenWaitFlag)
		{
			bool	flag	= true;
			// Loops until no UITweener is still enabled and no TweenAnimation is playing, yielding
			// a frame on each pass.
			while(flag)
			{
				flag		= false;
				// 基礎的に同じアニメ
				foreach (var twn in m_tweenList)
				{
					if (twn.enabled)
					{
						flag = true;
						break;
					}
				}
				
				foreach (var t in m_tweenAnimList)
				{
					if (t.IsPlaying())
					{
						flag = true;
						break;
					}
				}
				
				yield return null;
				runTime	+= Time.deltaTime;
			}
		}

		// 2.5.Sound
		if(sndEnabled && sndWaitFlag)
		{
			bool	flag	= true;
			while(flag)
			{
				// The frame is yielded before checking, so this wait lasts at least one frame even
				// if the sound has already ended.
				yield return null;
				runTime	+= Time.deltaTime;
				flag		= false;

				if(SoundControl.Instance.IsPlay_SoundID(m_sndType, m_sndPart, m_sndID))
				{
					flag	= true;
				}
			}
		}
		
		// 2.7.button
		if(touchEnabled && touchWaitFlag)
		{
			bool	flag	= false;
			while(flag == false)
			{
				// ストップーウォッチ
				// SendMessageの停止とかのために クラス自体を使わない
				if (m_NextStepFlag && startFlag)
				{
					// Outside callers drive m_timer. Below the limit, the frame time is added to
					// the skip total; at or above it, a new WaitSkip starts on each frame the
					// condition holds.
					if (m_timer < m_NextStepTime)
					{
						m_AoutSkipTime += Time.deltaTime;
					}
					else
					{
						StartCoroutine(WaitSkip());
					}
				}
				yield return null;
				runTime			+= Time.deltaTime;
				if(m_touchBtnFlag == true)
				{
					flag	= true;
				}
				// Example: with a limit of 3 and 1 s already spent on earlier waits, the touch
				// wait ends after about 2 more seconds.
				if(m_touchWaitTimeMax >= 0 && runTime >= m_touchWaitTimeMax)
				{
					flag	= true;
				}
			}
		}
		
		// 2.8.MultiBotton
		if(multiTouchEnabled && multiTouchWaitFlag)
		{
			bool	flag	= false;
			MultiTouchDataNode		mtdn	= null;
			// Reset here so that the skip total counts only this wait.
			m_AoutSkipTime	= 0;
			while(flag == false)
			{
				for(int i=0; i<m_multiTouchData.Length; i++)
				{
					if(m_multiTouchData[i] == null)
					{
						if ( m_NextStepFlag && startFlag )
						{
							if (m_timer < m_NextStepTime)
							{
								m_AoutSkipTime += Time.deltaTime;
							}
							else
							{
								StartCoroutine(WaitSkip());
							}
						}
					}
					else if(m_multiTouchData[i].IsTouch())
					{
						flag	= true;
						// When several entries report a touch in the same frame, the last one
						// supplies the jump target.
						mtdn	= m_multiTouchData[i].GetTouchData();
					}
				}
				yield return null;
				runTime			+= Time.deltaTime;
				// Ending by time limit leaves mtdn null, so this wait sets no jump target.
				if(m_multiTouchWaitTimeMax >= 0 && runTime >= m_multiTouchWaitTimeMax)
				{
					flag	= true;
				}
			}
			
			// ジャンプ先
			if(mtdn != null)
			{
				m_gotoStep	= mtdn.step;
			}
		}
		
		// 2.9.SendMessage
		if(sendMsgEnabled && sendMsgWaitFlag)
		{
			// Waits with no time limit until OnReturnSendMessage runs.
			while(m_sendMsgReturnFlag == false)
			{
				yield return null;
				runTime	+= Time.deltaTime;
			}
		}



		//-------------------
		// 5.結果返し
		//-------------------
		if(onResult != null)
		{
			// Runs after all waits and before any fade-in, passing this object so the caller can
			// read its result.
			onResult(this);
		}
		
		
		//-------------------
		// 6.LoadingOFF
		//-------------------
		if(m_loadingOFF)
		{
			int		frame	= 0;
			if(m_loadingON)
			{
				frame		= 1;
			}
			while(frame < m_loadingWaitOffFrame)
			{
				yield return null;
				frame++;
			}
			TransactionFade.Instance.progressEnable	= false;
			StartCoroutine(TransactionFade.Instance.startFadeIn());
		}

		// A final frame passes before m_execute is emptied, so isRunProcess stays true for one
		// frame after the callback.
		yield return null;
		runTime	+= Time.deltaTime;
		
		
		m_execute.Clear();
	}
	
	
	

	//--------------------------------------------------------------------
	// クラス：関数
	//--------------------------------------------------------------------
	//+++++++++++++++++++++++++++++++++++++++++++++
	// 共通 - UI
	//+++++++++++++++++++++++++++++++++++++++++++++
	
	// ソート
	private static List<UITweener> SortUITweenList(List<UITweener> inList)
	{
		// Each tweener is inserted before the first entry with a smaller delay, giving descending
		// delay order. Equal delays keep their input order. Example: delays 0.5, 1.0, 0.2 come out
		// as 1.0, 0.5, 0.2.
		List<UITweener> outList = new List<UITweener>();
		
		// 挿入ソート
		for (int i=0; i<inList.Count; i++)
		{
			float	inDelay	= inList[i].delay;
			int		insertIndex	= -1;

			// 挿入場所検索
			for (int j=0; j<outList.Count; j++)
			{
				if (outList[j].delay < inDelay)
				{
					insertIndex	= j;
					break;
				}
			}

			// 挿入
			if (insertIndex < 0)
			{
				outList.Add(inList[i]);
			}
			else
			{
				outList.Insert(insertIndex, inList[i]);
			}
		}
		
		return outList;
	}
	
	
	//+++++++++++++++++++++++++++++++++++++++++++++
	// 共通 - UI - UITweenerリストを取得
	//+++++++++++++++++++++++++++++++++++++++++++++
	private static List<UITweener> GetUITweenList(List<UITweener> outList, GameObject obj, int group)
	{
		List<UITweener> tweenList	= outList;
		if (outList == null)
		{
			tweenList		= new List<UITweener> ();
		}

		// Only components on obj itself are read, not those on its children. The given list is
		// appended to, or a new one is made when it is null.
		UITweener[] tweens = obj.GetComponents<UITweener>();
		foreach (var twn in tweens)
		{
			if (twn.tweenGroup == group || group < 0)
			{
				tweenList.Add(twn);
			}
		}

		return tweenList;
	}
	
	//+++++++++++++++++++++++++++++++++++++++++++++
	// 共通 - UI - TweenAnimationリストを取得
	//+++++++++++++++++++++++++++++++++++++++++++++
	private static List<TweenAnimation> GetTweenAnimationList(List<TweenAnimation> outList, GameObject obj)
	{
		List<TweenAnimation> tweenAnimList = outList;
		if (outList == null)
		{
			tweenAnimList = new List<TweenAnimation> ();
		}
		
		// Only components on obj itself are collected, and all of them are kept regardless of
		// group.
		TweenAnimation[] tweens = obj.GetComponents<TweenAnimation>();
		foreach (var twn in tweens)
		{
			tweenAnimList.Add(twn);
		}

		return tweenAnimList;
	}
	
	
	//+++++++++++++++++++++++++++++++++++++++++++++
	// 共通 - ボタン処理
	//+++++++++++++++++++++++++++++++++++++++++++++
	private IEnumerator OnButton(GameObject trg)
	{
		// Instance IDs are compared so that only the configured button sets the flag. Every press
		// is still forwarded to each multi-touch entry.
		if(m_touchBtnMsg != null && trg.GetInstanceID() == m_touchMsgObj.gameObject.GetInstanceID())
		{
			m_touchBtnFlag = true;
		}
		// 3.8.MultiBotton
		if(multiTouchEnabled)
		{
			for(int i=0; i<m_multiTouchData.Length; i++)
			{
				if(m_multiTouchData[i] == null)
				{
					continue;
				}
				
				m_multiTouchData[i].OnButton(trg);
			}
		}
		yield return null;
	}
	
	
	//--------------------------------------------------------------------
	//! @brief SendMessageの戻り値
	//--------------------------------------------------------------------
	private void OnReturnSendMessage(int resultIndex)
	{
		// An index within m_sendMsgResult selects the jump target, e.g. 1 picks the second entry.
		// Any other index leaves m_gotoStep unchanged but still ends the wait.
		if(m_sendMsgResult != null && m_sendMsgResult.Length > 0 && 0 <= resultIndex && resultIndex < m_sendMsgResult.Length)
		{
			m_gotoStep	= m_sendMsgResult[resultIndex];
		}
		m_sendMsgReturnFlag = true;
	}
	
	
	/// <summary>
	/// ActionGameCoreの初期setup
	/// </summary>
	private void InitLayer()
	{
		if ( m_spineObj != null && LayerChangeFlag)
		{
			// Restores the Spine renderer to sorting order 1.
			m_spineObj.GetComponent<MeshRenderer>().sortingOrder	= 1;
		}
	}

	/// <summary>
	/// スキップ待ち
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitSkip()
	{
		//-------------------
		// すぐに次に行く準備 ( デフォルト状態に戻す )
		// →　そうしないと同じPrefabで他のシーンへ行ったとき、NPCが即召喚される
		//-------------------
		InitLayer();

		// Emptying m_execute makes isRunProcess report false, so a caller polling it treats the
		// step as finished.
		m_execute.Clear();
		yield return null;
	}
}
