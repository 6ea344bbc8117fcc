/*
 * Slides a set of transforms up or down between two set Y positions, using two NGUI buttons.
 * BtnInit wires both buttons to send OnButton on press, and OnButton only flips m_inoutDirection.
 * Each frame, Update reads that direction to enable one of the two buttons and to step every
 * object toward the matching end position, clamping it there on arrival. MoveObjInit snaps the
 * objects straight to that end position and allocates m_moveObjPos, which Update needs before it
 * moves anything. Enabling or disabling the component resets the direction to -1, so the objects
 * restart at m_outWindowPosY.
 */
using UnityEngine;
using System.Collections;

namespace pack6_item1
{
	public class InOutButtonWindow : MonoBehaviour
	{
		private const float INOUT_TIME_MAX = 0.3f;	// [秒] 

		//---

		[SerializeField]
		private float			m_inWindowPosY;

		/// <summary>
		/// Y reached while m_inoutDirection is negative; IsOutWindow reports true only once every
		/// object has settled here.
		/// </summary>
		[SerializeField]
		private float			m_outWindowPosY;

		/// <summary>
		/// Set when m_outWindowPosY lies below m_inWindowPosY; it picks which side of each end
		/// position counts as arrival, so with the wrong setting objects snap to the target on the
		/// first frame.
		/// </summary>
		[SerializeField]
		private bool			m_outValueMin;

		[SerializeField]
		private UIButtonMessage m_btnmsgOutSt;
		private UIButton		m_btnOutSt;

		[SerializeField]
		private UIButtonMessage m_btnmsgInSt;
		private UIButton		m_btnInSt;


		[SerializeField]
		private Transform[]		m_moveObject;

		/// <summary>
		/// Per-object position buffer; Update skips all movement while it is null.
		/// </summary>
		private Vector3[]		m_moveObjPos;

		/// <summary>
		/// True while at least one object is still travelling toward m_outWindowPosY; only the
		/// negative-direction branch of Update sets it.
		/// </summary>
		private bool			m_isOutMove;

		/// <summary>
		/// Negative moves objects to m_outWindowPosY, any other value to m_inWindowPosY; OnButton
		/// toggles it between -1 and 1.
		/// </summary>
		private	int				m_inoutDirection = -1;


		//---

		// Use this for initialization
		void Start()
		{
			m_inoutDirection	= -1;	// 最初は開かない状態

			// OnEnable has already run before the first Start, so this repeats the same reset.
			BtnInit();
			MoveObjInit();
		}

		void OnEnable()
		{
			m_inoutDirection	= -1;	// 最初は開かない状態

			BtnInit();
			MoveObjInit();
		}

		void OnDisable()
		{
			// Objects are snapped back to m_outWindowPosY, so the next enable shows them already
			// in that position.
			m_inoutDirection = -1;

			MoveObjInit();
		}


		public bool IsOutWindow()
		{
			// False while any object is still moving out or while the direction points toward
			// m_inWindowPosY.
			if (m_inoutDirection < 0 && !m_isOutMove)
			{
				return true;
			}
			
			return false;
		}


		// Update is called once per frame
		void Update()
		{
			// 移動する時間
			float wkRate =  Time.deltaTime / INOUT_TIME_MAX;


			// 外す・つける
			if (m_btnOutSt != null)
			{
				// 出ていたら、もう一度クリック出来ない
				if (m_inoutDirection < 0)
				{
					// The Out button is clickable only while the direction is negative and the In
					// button only otherwise, so the same button cannot be pressed twice in a row.
					m_btnOutSt.isEnabled = true;	// 外していない
				}
				else
				{
					m_btnOutSt.isEnabled = false;	// 外している
				}
			}
			if (m_btnInSt  != null)
			{
				// つけていたら、もう一度クリック出来ない
				if (m_inoutDirection < 0)
				{
					m_btnInSt.isEnabled = false;	// 外している
				}
				else
				{
					m_btnInSt.isEnabled = true;		// 外していない
				}
			}


			int wkLoop;
			float wkYPos;



			// In し出して表示する
			if (m_inoutDirection < 0)
			{
				float wkYWid0;

				// Step scaled so a full trip takes INOUT_TIME_MAX seconds: with in 0 and out -300,
				// a 0.016 s frame moves -16 units.
				wkYWid0 = wkRate * (m_outWindowPosY - m_inWindowPosY);

				// m_moveObjPos is allocated only by MoveObjInit, so nothing moves if m_moveObject
				// was null at that time.
				if (m_moveObject != null && m_moveObjPos != null)
				{
					// Cleared each frame and raised again by any object that has not reached the
					// end position yet.
					m_isOutMove = false;
					for (wkLoop = 0; wkLoop < m_moveObject.Length; wkLoop++)
					{
						wkYPos		= m_moveObject[wkLoop].localPosition.y + wkYWid0;

						if (m_outValueMin)
						{
							if (wkYPos <= m_outWindowPosY)
							{
								wkYPos = m_outWindowPosY;
							}
							else
							{
								m_isOutMove = true;
							}
						}
						else
						{
							if (m_outWindowPosY <= wkYPos)
							{
								wkYPos = m_outWindowPosY;
							}
							else
							{
								m_isOutMove = true;
							}
						}

						// Only Y changes; X and Z are copied from the current local position, and
						// the buffered element is written back to the transform.
						m_moveObjPos[wkLoop].Set(m_moveObject[wkLoop].localPosition.x, wkYPos, m_moveObject[wkLoop].localPosition.z);
						m_moveObject[wkLoop].localPosition = m_moveObjPos[wkLoop];
					}
				}
			}
			// Out し引っ込ませる
			else
			{
				float wkYWid1;

				// Mirror of the outward step with the sign reversed, heading back to
				// m_inWindowPosY; no movement flag is tracked in this direction.
				wkYWid1 = wkRate * (m_inWindowPosY - m_outWindowPosY);

				if (m_moveObject != null && m_moveObjPos != null)
				{
					for (wkLoop = 0; wkLoop < m_moveObject.Length; wkLoop++)
					{
						wkYPos		= m_moveObject[wkLoop].localPosition.y + wkYWid1;

						if (m_outValueMin)
						{
							if (m_inWindowPosY <= wkYPos)
							{
								wkYPos = m_inWindowPosY;
							}
						}
						else
						{
							if (wkYPos <= m_inWindowPosY)
							{
								wkYPos = m_inWindowPosY;
							}
						}

						m_moveObjPos[wkLoop].Set(m_moveObject[wkLoop].localPosition.x, wkYPos, m_moveObject[wkLoop].localPosition.z);
						m_moveObject[wkLoop].localPosition = m_moveObjPos[wkLoop];
					}
				}
			}

		}

		private void BtnInit()
		{
			m_isOutMove = false;

			// 外すボタン (Disable)
			if (m_btnmsgOutSt != null)
			{
				m_btnOutSt				= m_btnmsgOutSt.gameObject.GetComponent<UIButton>();
				m_btnmsgOutSt.target	= gameObject;
				m_btnmsgOutSt.functionName = "OnButton";
				// Both buttons send OnButton to this object on press, so either one just reverses
				// the direction.
				m_btnmsgOutSt.trigger	= UIButtonMessage.Trigger.OnPress;
			}

			// つけるボタン (Enable)
			if (m_btnmsgInSt  != null)
			{
				m_btnInSt				= m_btnmsgInSt.gameObject.GetComponent<UIButton>();
				m_btnmsgInSt.target		= gameObject;
				m_btnmsgInSt.functionName = "OnButton";
				m_btnmsgInSt.trigger	= UIButtonMessage.Trigger.OnPress;
			}

			// 外す・つける
			if (m_btnOutSt != null)
			{
				// 出ていたら、もう一度クリック出来ない
				if (m_inoutDirection < 0)
				{
					m_btnOutSt.isEnabled = true;	// 外していない
				}
				else
				{
					m_btnOutSt.isEnabled = false;	// 外している
				}
			}
			if (m_btnInSt  != null)
			{
				// つけていたら、もう一度クリック出来ない
				if (m_inoutDirection < 0)
				{
					m_btnInSt.isEnabled = false;	// 外している
				}
				else
				{
					m_btnInSt.isEnabled = true;		// 外していない
				}
			}
		}

		private void MoveObjInit()
		{
			m_isOutMove = false;

			// 外す・つける
			if (m_btnOutSt != null)
			{
				// 出ていたら、もう一度クリック出来ない
				if (m_inoutDirection < 0)
				{
					m_btnOutSt.isEnabled = true;	// 外していない
				}
				else
				{
					m_btnOutSt.isEnabled = false;	// 外している
				}
			}
			if (m_btnInSt  != null)
			{
				// つけていたら、もう一度クリック出来ない
				if (m_inoutDirection < 0)
				{
					m_btnInSt.isEnabled = false;	// 外している
				}
				else
				{
					m_btnInSt.isEnabled = true;		// 外していない
				}
			}

			// In し出して表示する
			int wkLoop;
			if (m_inoutDirection < 0)
			{
				if (m_moveObject != null)
				{
					m_moveObjPos = new Vector3[m_moveObject.Length];
					for (wkLoop = 0; wkLoop < m_moveObject.Length; wkLoop++)
					{
						// Places each object exactly on the end position for the current direction
						// and rebuilds the buffer to match m_moveObject's length.
						m_moveObjPos[wkLoop] = new Vector3(m_moveObject[wkLoop].localPosition.x, m_outWindowPosY, m_moveObject[wkLoop].localPosition.z);
						m_moveObject[wkLoop].localPosition = m_moveObjPos[wkLoop];
					}
				}
			}
			// Out し引っ込ませる
			else
			{
				if (m_moveObject != null)
				{
					m_moveObjPos = new Vector3[m_moveObject.Length];
					for (wkLoop = 0; wkLoop < m_moveObject.Length; wkLoop++)
					{
						m_moveObjPos[wkLoop] = new Vector3(m_moveObject[wkLoop].localPosition.x, m_inWindowPosY, m_moveObject[wkLoop].localPosition.z);
						m_moveObject[wkLoop].localPosition = m_moveObjPos[wkLoop];
					}
				}
			}

		}

		/// <summary>
		/// Only the direction changes here; the sliding happens over the following frames in
		/// Update.
		/// </summary>
		private IEnumerator OnButton(GameObject trg)
		{
			// 向きを逆にする
			if (m_inoutDirection < 0)
			{
				m_inoutDirection = 1;
			}
			else
			{
				m_inoutDirection = -1;
			}

			yield return null;
		}

	}
}
