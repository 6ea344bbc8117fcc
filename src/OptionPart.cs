/*
 * Runs the sound options screen. OnLoad awaits the sound-data and panel prefab loads, and OnSetup
 * instantiates them. OnSetup then caches six on/off buttons by child name, calls SetupShow to
 * apply the stored volumes, and starts the common BGM. OnButton dispatches on the pressed
 * GameObject's name. Each on/off button stores a volume of 1 or 0 for one sound type through
 * SetupShow and plays a click, while BtnBack, also reached with Escape from Update, moves to the
 * Menu part.
 */
using System.Collections;
using UnityEngine;

public class OptionPart : PartBase
{
	#region -------------------- member

	/// <summary>
	/// SetupShow enables exactly one button of each on/off pair, so all six fields must be assigned
	/// in OnSetup before SetupShow first runs.
	/// </summary>
	private UIButton m_btnSEon;
	private UIButton m_btnSEoff;
	private UIButton m_btnBGMon;
	private UIButton m_btnBGMoff;
	private UIButton m_btnVOICEon;
	private UIButton m_btnVOICEoff;
	#endregion

	// ========================================

	/// <summary>
	/// Gets the on load.
	/// </summary>
	/// <returns>The on load.</returns>
	public override IEnumerator OnLoad()
	{
		// The loads run one after another because each StartCoroutine is yielded, so the sound
		// data request finishes before the panel request starts.
		Debug.Log("OptionPart:OnLoad()");
		// サウンドデータ
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Option/SoundData", typeof(GameObject)));
		// UIパネル
		yield return StartCoroutine(LoadObjectAsync("Prefabs/Option/OptionUIPanel", typeof(GameObject)));
		yield return null;
	}

	/// <summary>
	/// Raises the setup event.
	/// </summary>
	public override void OnSetup()
	{
		Debug.Log("OptionPart:OnSetup()");
		// サウンドデータ
		var go = InstantiateObject((int)IDParts.SOUND);
		var sd = go.GetComponent<SoundData>();
		sd.SettingSoundData(eSoundPart.Part_0);

		// UI
		go = InstantiateObject((int)IDParts.PANEL);
		// Transform.Find with a plain name searches only the panel's direct children, so these
		// buttons must sit at the top level of the panel.
		m_btnSEon	= go.transform.Find("BtnSE_ON").GetComponent<UIButton>();
		m_btnSEoff	= go.transform.Find("BtnSE_OFF").GetComponent<UIButton>();
		m_btnBGMon	= go.transform.Find("BtnBGM_ON").GetComponent<UIButton>();
		m_btnBGMoff	= go.transform.Find("BtnBGM_OFF").GetComponent<UIButton>();
		m_btnVOICEon	= go.transform.Find("BtnVoice_ON").GetComponent<UIButton>();
		m_btnVOICEoff	= go.transform.Find("BtnVoice_OFF").GetComponent<UIButton>();

		// 表示
		SetupShow(eSoundType.NUMMAX, 0f);

		// BGM
		if (SoundControl.Instance.IsPlay_SoundID(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0) == false)
		{
			// The track starts only when it is not already playing, so a running BGM is not
			// restarted.
			SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_Common, eSoundID.ID_0);
		}
	}

	/// <summary>
	/// Called from OnSetup with NUMMAX, which matches none of the three type checks, so nothing is
	/// saved and only the stored volumes are applied; button handlers pass a real type with 1 or 0.
	/// </summary>
	private void SetupShow(eSoundType type, float mv)
	{
		// セーブ
		mv = Mathf.Clamp01(mv);
		if (type == eSoundType.SE)
		{
			GlobalGameData.Instance.SaveSoundVolume(eSoundType.SE, mv);
		}
		if (type == eSoundType.BGM)
		{
			GlobalGameData.Instance.SaveSoundVolume(eSoundType.BGM, mv);
		}
		if (type == eSoundType.VOICE)
		{
			GlobalGameData.Instance.SaveSoundVolume(eSoundType.VOICE, mv);
		}

		// SE
		mv = GlobalGameData.Instance.LoadSoundVolume(eSoundType.SE);
		// Each type is reloaded from storage rather than taken from mv, so every pair reflects its
		// saved value. Above 0.5 counts as on, which disables ON and enables OFF: a saved 1 greys
		// out ON, while 0 or exactly 0.5 greys out OFF.
		SoundControl.Instance.SetMasterVolume(eSoundType.SE, mv);
		if (mv > 0.5f)
		{
			m_btnSEon.isEnabled = false;
			m_btnSEoff.isEnabled = true;
		}
		else
		{
			m_btnSEon.isEnabled = true;
			m_btnSEoff.isEnabled = false;
		}

		// BGM
		mv = GlobalGameData.Instance.LoadSoundVolume(eSoundType.BGM);
		SoundControl.Instance.SetMasterVolume(eSoundType.BGM, mv);
		if (mv > 0.5f)
		{
			m_btnBGMon.isEnabled = false;
			m_btnBGMoff.isEnabled = true;
		}
		else
		{
			m_btnBGMon.isEnabled = true;
			m_btnBGMoff.isEnabled = false;
		}

		// VOICE
		mv = GlobalGameData.Instance.LoadSoundVolume(eSoundType.VOICE);
		SoundControl.Instance.SetMasterVolume(eSoundType.VOICE, mv);
		if (mv > 0.5f)
		{
			m_btnVOICEon.isEnabled = false;
			m_btnVOICEoff.isEnabled = true;
		}
		else
		{
			m_btnVOICEon.isEnabled = true;
			m_btnVOICEoff.isEnabled = false;
		}
	}

	/// <summary>
	/// Raises the delete event.
	/// </summary>
	public override void OnDelete()
	{
		Debug.Log("OptionPart:OnDelete()");
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Input is ignored while IsSetup() is false, before the buttons have been cached.
		if (IsSetup() == false) return;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape takes the same path as the back button by looking up the scene object named
			// BtnBack and passing it to OnButton.
			StartCoroutine(OnButton(GameObject.Find("BtnBack")));
		}
	}

	//----------------------------------------
	/// <summary>
	/// Raises the button event.
	/// </summary>
	/// <param name="trg">Button.</param>
	private IEnumerator OnButton(GameObject trg)
	{
		// A name matching no case falls through the switch and does nothing.
		string name = trg.name;

		switch (name)
		{
		case "BtnBack":
			{
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_1);
				PartControl.Instance.nextPart(ePart.Menu);
			}
			break;

		case "BtnSE_ON":
			{
				// Each on/off press saves its volume, and SetupShow then refreshes all three pairs
				// before the SE ID_0 click plays; BtnBack plays ID_1 instead.
				SetupShow(eSoundType.SE, 1f);
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			}
			break;
		case "BtnSE_OFF":
			{
				SetupShow(eSoundType.SE, 0f);
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			}
			break;

		case "BtnBGM_ON":
			{
				SetupShow(eSoundType.BGM, 1f);
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			}
			break;
		case "BtnBGM_OFF":
			{
				SetupShow(eSoundType.BGM, 0f);
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			}
			break;

		case "BtnVoice_ON":
			{
				SetupShow(eSoundType.VOICE, 1f);
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			}
			break;
		case "BtnVoice_OFF":
			{
				SetupShow(eSoundType.VOICE, 0f);
				SoundControl.Instance.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			}
			break;
		}

		yield return null;
	}
}
