/*
 * Arithmetic child-lock gate. On opening it picks a random puzzle row, shows its two operands and
 * operator, and clears the typed answer. Digit buttons append to the answer and the clear button
 * resets it. After every press, the result is set to 1 when the answer equals the operands
 * combined by the operator, or 0 otherwise. Execution logs an analytics click chosen by modeGA and
 * plays a cross animation on a wrong answer before deferring to the base class.
 */
using UnityEngine;
using System.Collections;
using System;

public class DialogChildLock : DialogBase
{
	[SerializeField]
	private UISprite m_arithmetic = null;
	
	private int m_arithmeticValue = 0; // 1:-, 2:*, 0:+
	
	//-----------------------------------
	[SerializeField]
	private UISprite[] m_num1List = null;
	[SerializeField]
	private int m_num1MaxValue;
	private int m_num1Value;
	//-----------------------------------
	[SerializeField]
	private UISprite[] m_num2List = null;
	[SerializeField]
	private int m_num2MaxValue;
	private int m_num2Value;
	//-----------------------------------
	[SerializeField]
	private UISprite[] m_num3List = null;
	[SerializeField]
	private int m_num3MaxValue;
	private int m_num3Value;
	//-----------------------------------
	[SerializeField]
	private UISpriteAnimation m_batsu = null;
	
	/// <summary>
	/// Selects which analytics labels Execution logs: 1 and 2 give different labels, and any other
	/// value logs nothing.
	/// </summary>
	private int m_modeGA;
	
	private string[] m_numSprName = new string[]
	{
		"childlock_number0",
		"childlock_number1",
		"childlock_number2",
		"childlock_number3",
		"childlock_number4",
		"childlock_number5",
		"childlock_number6",
		"childlock_number7",
		"childlock_number8",
		"childlock_number9",
	};
	
	private string[] m_arithmeticSprName = new string[]
	{
		"childlock_plus",
		"childlock_minus",
		"childlock_cross",
	};
	
	/// <summary>
	/// The code reads three columns per row: the first operand, the operator code and the second
	/// operand. For example, {8,2,4,32} shows 8 × 4, so typing 32 sets the result to 1.
	/// </summary>
	private int[,] m_list = new int[,]
	{
		{4,0,4,8},
		
		{1,0,9,10},
		{5,0,2,7},
		{4,0,3,7},
		{7,0,7,14},
		
		{9,0,5,14},
		{2,0,5,7},
		{4,0,1,5},
		{5,0,6,11},
		{7,0,4,11},
		
		{2,0,4,6},
		{3,0,1,4},
		{4,0,7,11},
		{3,0,3,6},
		{2,0,7,9},
		
		{1,0,2,3},
		{2,0,3,5},
		{4,0,5,9},
		{6,0,4,10},
		{8,0,7,15},
		
		{9,1,1,8},
		{7,1,3,4},
		{6,1,3,3},
		{3,1,1,2},
		{3,1,2,1},
		
		{9,1,7,2},
		{8,1,2,6},
		{7,1,4,3},
		{8,1,6,2},
		{5,1,4,1},
		
		{2,1,1,1},
		{8,1,7,1},
		{9,1,1,8},
		{5,1,5,0},
		{8,1,4,4},
		
		{9,1,3,6},
		{9,1,4,5},
		{6,1,5,1},
		{5,1,3,2},
		{6,1,1,5},
		
		{6,2,3,18},
		{2,2,1,2},
		{2,2,6,12},
		{1,2,1,1},
		{5,2,2,10},
		
		{8,2,4,32},
		{3,2,3,9},
		{4,2,4,16},
		{8,2,3,24},
		{5,2,7,35},
		
		{6,2,5,30},
	};

	public int modeGA
	{
		set
		{
			m_modeGA = value;
		}
	}
	
	public override void OnCreate()
	{
	}

	public override void OnStartOpen()
	{
		// Any row may be picked, including a row already shown on a previous opening.
		int idx = UnityEngine.Random.Range(0, m_list.GetLength(0));
		int id = m_list[idx, 0];
		m_arithmeticValue = m_list[idx, 1];
		int ri = m_list[idx, 2];
		
		SetNum(1, id);
		
		SetArithmetic(m_arithmeticValue);
		
		SetNum(2, ri);
		
		SetNum(3, -1);
		
		if(m_batsu != null)
		{
			m_batsu.gameObject.SetActive(false);
		}
	}
	
	public override void OnStartClose()
	{
	}

	private void SetArithmetic(int ao)
	{
		// Out-of-range operator codes fall back to the plus sprite.
		if(ao < 0)
		{
			ao = 0;
		}
		
		if(ao >= m_arithmeticSprName.Length)
		{
			ao = 0;
		}
		
		m_arithmetic.gameObject.SetActive(true);
		m_arithmetic.spriteName = m_arithmeticSprName[ao];
	}
	
	private void SetNum(int numType, int num)
	{
		UISprite[] list;
		int maxValue;
		int value;
		
		if(numType == 1)
		{
			list = m_num1List;
			maxValue = m_num1MaxValue;
			value = m_num1Value;
		}
		else if(numType == 2)
		{
			list = m_num2List;
			maxValue = m_num2MaxValue;
			value = m_num2Value;
		}
		else
		{
			list = m_num3List;
			maxValue = m_num3MaxValue;
			value = m_num3Value;
		}
		
		// A value above the slot's serialized maximum is rejected and the slot keeps its previous
		// value. For example, with a maximum of 99, pressing 1 after 12 gives 121 and the answer
		// stays 12.
		if(num <= maxValue)
		{
			value = num;
		}
		
		if(numType == 1)
		{
			m_num1Value = value;
		}
		else if(numType == 2)
		{
			m_num2Value = value;
		}
		else
		{
			m_num3Value = value;
		}
		
		// A negative value marks an empty slot, so all of its digit sprites are hidden.
		if(value < 0)
		{
			for(int i=0;i<list.Length;i++)
			{
				list[i].gameObject.SetActive(false);
			}
			return;
		}
		
		// Digits are filled from the units upward, and leading zeros are hidden. For example, 32
		// on three sprites shows 2 and 3 and hides the third. 105 shows 5, then 0 because a higher
		// digit remains, then 1.
		for(int i=0;i<list.Length;i++)
		{
			int o = value % 10;
			value /= 10;
			
			if(i == 0)
			{
				list[i].gameObject.SetActive(true);
			}
			else
			{
				if(o == 0)
				{
					list[i].gameObject.SetActive(value > 0 ? true : false);
				}
				else
				{
					list[i].gameObject.SetActive(true);
				}
			}
			
			list[i].spriteName = m_numSprName[o];
		}
	}
	
	protected override IEnumerator OnButton(GameObject trigger)
	{
		switch(trigger.name)
		{
		case "BtnNum1":
			// A cleared answer (-1) counts as 0, so the first digit pressed becomes the whole
			// answer.
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 1);
			break;
		case "BtnNum2":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 2);
			break;
		case "BtnNum3":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 3);
			break;
		case "BtnNum4":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 4);
			break;
		case "BtnNum5":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 5);
			break;
		case "BtnNum6":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 6);
			break;
		case "BtnNum7":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 7);
			break;
		case "BtnNum8":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 8);
			break;
		case "BtnNum9":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 9);
			break;
		case "BtnNum0":
			if(m_num3Value < 0)
			{
				m_num3Value = 0;
			}
			SetNum(3, m_num3Value * 10 + 0);
			break;
		case "BtnClear":
			SetNum(3, -1);
			break;
		}
		
		// The check runs after every button, including clear, so m_result always reflects the
		// current answer. A cleared answer of -1 never matches.
		switch(m_arithmeticValue)
		{
		case 1:
			if(m_num1Value - m_num2Value == m_num3Value)
			{
				m_result = 1;
			}
			else
			{
				m_result = 0;
			}
			break;
		
		case 2:
			if(m_num1Value * m_num2Value == m_num3Value)
			{
				m_result = 1;
			}
			else
			{
				m_result = 0;
			}
			break;
		
		default:
			if(m_num1Value + m_num2Value == m_num3Value)
			{
				m_result = 1;
			}
			else
			{
				m_result = 0;
			}
			break;
		}
		
		yield return StartCoroutine(base.OnButton(trigger));
	}
	
	protected override IEnumerator Execution(int result)
	{
		if(result == 0)
		{
			if(m_modeGA == 1)
			{
				GAnalytics.LogEvent_Click("Game", "Pack Detail Buy batsu");
			}
			else if(m_modeGA == 2)
			{
				GAnalytics.LogEvent_Click("Game", "Pack Buy batsu");
			}
			
			// While the cross is already visible, a repeated wrong answer neither restarts it nor
			// waits. Otherwise the coroutine waits for the animation plus 0.5 seconds before
			// hiding it.
			if(m_batsu != null && !m_batsu.gameObject.activeSelf)
			{
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_2);
				m_batsu.gameObject.SetActive(true);
				m_batsu.ResetToBeginning();
				m_batsu.Play();
				while(m_batsu.isPlaying)
				{
					yield return null;
				}
				yield return new WaitForSeconds(0.5f);
				m_batsu.gameObject.SetActive(false);
			}
		}
		else
		{
			if(m_modeGA == 1)
			{
				GAnalytics.LogEvent_Click("Game", "Pack Detail Buy maru");
			}
			else if(m_modeGA == 2)
			{
				GAnalytics.LogEvent_Click("Game", "Pack Buy maru");
			}
		}
		
		yield return StartCoroutine(base.Execution(result));
	}
}
