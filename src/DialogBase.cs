/*
 * Base MonoBehaviour for modal dialogs whose open and close transitions run as coroutines hosted
 * by DialogControl. Init finds or adds a TweenAnimation, routes the child UIButtons' messages to
 * OnButton, calls OnCreate and hides the object, so it must run before open. open and close wrap a
 * tween-group animation with virtual hooks that subclasses override, and hold Input.enabled false
 * until the hooks and animation finish. The "BtnExec" button hands m_result to Execution, where
 * the onExecution delegate can keep the dialog open by returning false. The "BtnClose" button
 * plays a sound and closes.
 */
using UnityEngine;
using System.Collections;

public class DialogBase : MonoBehaviour
{
	/// <summary>
	/// Receives the dialog's current result. Returning true lets Execution close the dialog, and
	/// returning false keeps it open.
	/// </summary>
	public delegate bool OnExecutionDelegate(int result);
	private TweenAnimation m_tweenAnim;

	/// <summary>
	/// These are the group numbers passed to TweenAnimation.Play. isPlayingOpenAnime and
	/// isPlayingCloseAnime compare the animation's current group against them to tell which
	/// transition is running.
	/// </summary>
	[SerializeField]private int m_openTweenGroup = 1;
	[SerializeField]private int m_closeTweenGroup = 2;
	private bool m_bOpen = false;
	public bool isOpen{ get{ return m_bOpen;}}

	protected OnExecutionDelegate m_onExecution = null;
	public OnExecutionDelegate onExecution {
		get{return m_onExecution;}
		set{ m_onExecution = value;}
	}

	protected int m_result = 0;
	public int resultValue {
		get{return m_result;}
	}

	public void Init()
	{
		// An existing TweenAnimation component is reused as is. Only a newly added one gets
		// WaitEndAnimation true and HiddenWhenEnd false, so a preset component keeps its own
		// settings.
		m_tweenAnim = gameObject.GetComponent<TweenAnimation>();
		if( m_tweenAnim == null ){
			m_tweenAnim = gameObject.AddComponent<TweenAnimation>();
			m_tweenAnim.WaitEndAnimation = true;
			m_tweenAnim.HiddenWhenEnd	 = false;
		}
		
		// The dialog object is both the search root and the message target, so each child button
		// is pointed at OnButton on this same object.
		SetUICallback(gameObject, gameObject, "OnButton", UIButtonMessage.Trigger.OnClick);
		OnCreate ();
		// The dialog starts hidden. open reactivates it.
		gameObject.SetActive (false);
	}
	public virtual void OnCreate()
	{
	}
	public virtual IEnumerator open()
	{
		// The result resets to 0 on every open, so a value left from an earlier session is not
		// passed to Execution unless it is set again.
		m_result = 0;
		Input.enabled = false;
		m_bOpen = true;
		gameObject.SetActive(true);
		// The async hook finishes before OnStartOpen and before the open tween starts. Content can
		// therefore be prepared while the object is active but not yet animating.
		yield return OnStartOpenAsync ();
		OnStartOpen ();
		// The coroutine is hosted by DialogControl.Instance, so that singleton must exist before
		// open or close is called.
		yield return DialogControl.Instance.StartCoroutine (playAnimation (m_openTweenGroup));

		OnOpen ();
		Input.enabled = true;
	}
	public virtual IEnumerator OnStartOpenAsync()
	{
		yield break;
	}
	public virtual void OnStartOpen()
	{
	}
	public virtual void OnOpen()
	{
	}
	public virtual IEnumerator close()
	{
		Input.enabled = false;
		OnStartClose ();
		// The object is deactivated and m_bOpen is cleared only after the close tween ends. isOpen
		// therefore stays true throughout the closing animation.
		yield return DialogControl.Instance.StartCoroutine (playAnimation (m_closeTweenGroup));
		gameObject.SetActive(false);
		m_bOpen = false;
		OnClose ();
		Input.enabled = true;
	}
	public virtual void OnStartClose()
	{
	}
	public virtual void OnClose()
	{
	}
	protected virtual IEnumerator OnButton(GameObject trigger)
	{
		switch(trigger.name){
		case "BtnExec":
			// Whatever m_result holds at click time is passed to Execution.
			yield return StartCoroutine(Execution(m_result));
			break;
		case "BtnClose":
			SoundControl.Instance.Play( eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1 );
			yield return DialogControl.Instance.StartCoroutine(DialogControl.Instance.closeDialog(this));
			break;
		default:
			break;
		}
	}

	protected virtual IEnumerator Execution(int result)
	{
		// With no delegate set, re stays true, so BtnExec simply closes the dialog.
		bool re = true;
		if (m_onExecution != null) {
			re = m_onExecution (result);
		}
		if (re) {
			yield return DialogControl.Instance.StartCoroutine (DialogControl.Instance.closeDialog (this));
		}
	}
	
	public bool isPlayingAnimation()
	{
		if (m_tweenAnim == null) {
			return false;
		}
		if (m_tweenAnim.IsPlaying ()) {
			return true;
		}
		return false;
	}
	public bool isPlayingOpenAnime()
	{
		if (m_tweenAnim == null) {
			return false;
		}
		return (m_tweenAnim.tweenGroup == m_openTweenGroup && m_tweenAnim.IsPlaying());
	}
	public bool isPlayingCloseAnime()
	{
		if (m_tweenAnim == null) {
			return false;
		}
		return (m_tweenAnim.tweenGroup == m_closeTweenGroup && m_tweenAnim.IsPlaying());
	}
	private IEnumerator playAnimation(int tweenGroup)
	{
		if (m_tweenAnim == null) {
			yield break;
		}

		// After Play's coroutine returns, the loop polls IsPlaying once per frame, so open and
		// close wait until the tween reports it has stopped. With no tween component they continue
		// immediately.
		yield return StartCoroutine(m_tweenAnim.Play(tweenGroup));

		while (m_tweenAnim.IsPlaying ()) {
			yield return 0;
		}
	}
	protected void SetUICallback(GameObject go, GameObject target, string functionName, UIButtonMessage.Trigger trg)
	{
		UIButton[] buttons = go.GetComponentsInChildren<UIButton>();
		foreach( UIButton btn in buttons )
		{
			UIButtonMessage msg					= btn.gameObject.GetComponent<UIButtonMessage>();
			UIButtonRepeatMessage repeatMsg		= btn.gameObject.GetComponent<UIButtonRepeatMessage>();
			UIButtonLongPressedMessage lpMsg	= btn.gameObject.GetComponent<UIButtonLongPressedMessage>();
			
			// A button with no message component gets a new UIButtonMessage with the given
			// trigger. An existing component only has its target and functionName replaced and
			// keeps its own trigger. A repeat message wins over a long-press message, which wins
			// over a plain message, so a button carrying several has only one of them retargeted.
			if( msg==null && repeatMsg==null && lpMsg==null )
			{
				msg				= btn.gameObject.AddComponent<UIButtonMessage>();
				msg.target		= target;
				msg.trigger		= trg;
				msg.functionName = functionName;
			}
			else if( repeatMsg!=null )
			{
				repeatMsg.target		= target;
				repeatMsg.functionName	= functionName;
			}
			else if( lpMsg!=null )
			{
				lpMsg.target		= target;
				lpMsg.functionName	= functionName;
			}
			else
			{
				msg.target			= target;
				msg.functionName	= functionName;
			}
		}
	}
}
