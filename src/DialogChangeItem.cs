/*
 * Shop pack list dialog. On opening it loads the game pack list, hands it to the ShopListRoot and
 * shows the list only after setup. Clicks page the list, open a child-lock gate before a purchase,
 * or record the chosen pack and item and switch to the shop detail part. Every click is then
 * passed on to the base handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogChangeItem : DialogBase
{
	[SerializeField]
	private ShopListRoot m_slRoot = null;
	
	private GamePackType m_gpt;
	private int m_gpItemIndex;
	
	/// <summary>
	/// Gate dialog opened before a purchase. It must be assigned through dlgChildlock before any
	/// buy button is pressed, because OnButton reads isOpen on it.
	/// </summary>
	private DialogBase m_dlgChildlock = null;
	
	private List<GamePackData> m_gpdList;
	
	public DialogChangeItem()
	{
	}
	
	public GamePackType gamePackType
	{
		get
		{
			return m_gpt;
		}
		set
		{
			m_gpt = value;
		}
	}
	
	public int gamePackItemIndex
	{
		get
		{
			return m_gpItemIndex;
		}
		set
		{
			m_gpItemIndex = value;
		}
	}
	
	public DialogBase dlgChildlock
	{
		set
		{
			m_dlgChildlock = value;
		}
	}
	
	public override void OnCreate()
	{
	}
	
	public override IEnumerator OnStartOpenAsync()
	{
		// The list stays hidden while it is filled and initialised, and is shown again one frame
		// after setup.
		m_slRoot.gameObject.SetActive(false);
		
		m_gpdList = GlobalGameData.Instance.GetGamePackDataList(GlobalGameData.GPDList_SortType.GamePackList);
		m_slRoot.packList = m_gpdList;
		m_slRoot.Init();
		
		yield return SetupObject();
		
		yield return null;
		
		m_slRoot.gameObject.SetActive(true);
	}
	
	public override void OnStartClose()
	{
	}
	
	public override void OnClose()
	{
	}
	
	private IEnumerator SetupObject()
	{
		yield break;
	}
	
	protected override IEnumerator OnButton(GameObject trigger)
	{
		switch(trigger.name)
		{
		case "BtnL":
			// Page presses are ignored while an earlier page move is still running.
			if(!m_slRoot.IsMovePage())
			{
				m_slRoot.MovePage(-1);
			}
			break;
			
		case "BtnR":
			if(!m_slRoot.IsMovePage())
			{
				m_slRoot.MovePage(1);
			}
			break;
			
		case "BtnExec":
		case "BtnClose":
			// Left to the base handler below.
			break;
			
		// Any other button name is treated as an item button inside the list.
		default:
			GamePackType gptype = m_slRoot.GetBtnPackType();
			int itemIndex = m_slRoot.GetBtnItemIndex(trigger.name);
			GamePackData gpd;
			
			if(m_slRoot.GetBtnBuy(trigger.name))
			{
				// A buy press while the gate is already open does nothing here.
				if(!m_dlgChildlock.isOpen)
				{
					gpd = GlobalGameData.Instance.GetGamePackData(gptype);
					
					// The gate calls this with its result. A positive result plays the confirm
					// sound, starts the charge update for this pack's charge type and returns
					// true; any other result returns false.
					m_dlgChildlock.onExecution = delegate(int result)
					{
						if(result > 0)
						{
							SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
							StartCoroutine(NetworkController.Instance.UpdateCharge(gpd.chargeType, m_slRoot));
							return true;
						}
						
						return false;
					};

					yield return StartCoroutine(DialogControl.Instance.openDialog(m_dlgChildlock));
				}
			}
			else
			{
				// The pack type is stored as a work parameter so the detail part can read it, and
				// the chosen pack and item are kept for the gamePackType and gamePackItemIndex
				// getters.
				GlobalGameData.Instance.SetWorkParamInt("Shop_GamePack_Type", (int)gptype);
				PartControl.Instance.nextPart(ePart.ShopDetail);
				
				m_result = 1;
				
				m_gpt = gptype;
				m_gpItemIndex = itemIndex;
				
				yield return StartCoroutine(Execution(m_result));
			}
			break;
		}
		
		// Reached for every button, including BtnExec and BtnClose, after the cases above.
		yield return StartCoroutine(base.OnButton(trigger));
	}
}
