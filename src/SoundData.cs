/*
 * Holds the BGM, SE and voice sound tables for one sound part and registers itself with
 * SoundControl, which looks entries up through GetSoundInfo. Registration is tried in Awake. If
 * SoundControl.Instance does not exist yet, the Start coroutine waits for it and tries again.
 * OnDestroy removes the registration, and mSettingData keeps a component from registering twice.
 */
using UnityEngine;
using System.Collections;

public class SoundData : MonoBehaviour
{
	/// <summary>
	/// 音情報を保持するクラス
	/// </summary>
	[System.Serializable]
	public class SoundInfo
	{
		/// <summary>
		/// Expose the serialized fields below as read-only to other classes, so the values come
		/// from the inspector.
		/// </summary>
		public eSoundID mID { get { return id; } private set { id = value; } }
		public AudioClip mClip { get { return clip; } private set { clip = value; } }
		public float mVolume { get { return volume; } private set { volume = value; } }
		public float mPitch { get { return pitch; } private set { pitch = value; } }
		public bool mLoop { get { return loop; } private set { loop = value; } }
		public eSoundID[] mAlternate { get { return alternate; } private set { alternate = value; } }
		/// <summary>
		/// Hidden from the inspector and, unlike the other members, writable from outside.
		/// </summary>
		[HideInInspector] public int mAlternateIndex;

		[SerializeField] private eSoundID id = eSoundID.ID_Invalid;
		[SerializeField] private AudioClip clip = null;
		[SerializeField,Range(0f, 1f)] private float volume = 1;
		[SerializeField,Range(-3f, 3f)] private float pitch = 1;
		[SerializeField] private bool loop = false;
		[SerializeField] private eSoundID[] alternate = null;

		public SoundInfo()
		{
			id = eSoundID.ID_Invalid;
			clip = null;
			volume = 1;
			pitch = 1;
			loop = false;
			alternate = null;
			mAlternateIndex = 0;
		}
	}

	[SerializeField] private SoundInfo[] m_BGM = null;
	[SerializeField] private SoundInfo[] m_SE = null;
	[SerializeField] private SoundInfo[] m_VOICE = null;

	[SerializeField] private eSoundPart m_part = eSoundPart.Part_Invalid;

	/// <summary>
	/// Set once SoundControl has been given this component and never cleared here, so later
	/// SettingSoundData calls return false.
	/// </summary>
	bool mSettingData = false;

	void Awake()
	{
		SettingSoundData(m_part);
	}

	private IEnumerator Start()
	{
		// 設定されていない場合
		if(!mSettingData)
		{
			// Exits at once when the part is Part_Invalid; in that case the retry below also
			// returns false without registering.
			while(SoundControl.Instance == null && m_part != eSoundPart.Part_Invalid)
			{
				yield return null;
			}

			// リトライ
			SettingSoundData(m_part);
		}
	}

	public bool SettingSoundData(eSoundPart part)
	{
		m_part = part;

		// All three conditions are needed: a controller to register with, a real part, and no
		// earlier registration.
		if(SoundControl.Instance != null && m_part != eSoundPart.Part_Invalid && mSettingData == false)
		{
			// サウンドコントローラーへの設定
			SoundControl.Instance.SetData(this);
			mSettingData = true;
			return true;
		}

		return false;
	}

	void OnDestroy()
	{
		// SoundControllerにサウンドデータを登録しているので削除をする
		if(SoundControl.Instance != null)
		{
			SoundControl.Instance.ClearData(this);
		}
	}

	/// <summary>
	/// 使用箇所が一致しているか
	/// </summary>
	public bool IsSoundPart(eSoundPart part)
	{
		if(m_part == part)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 使用箇所を取得
	/// </summary>
	public eSoundPart GetSoundPart()
	{
		return m_part;
	}

	/// <summary>
	/// サウンド情報を取得
	/// </summary>
    public SoundInfo GetSoundInfo(eSoundType type, eSoundID id)
    {
        // Linear search of the table for the requested type; the first entry with a matching ID
        // wins, and null comes back when nothing matches or the type is none of the three.
        if(type == eSoundType.BGM)
        {
            int num = m_BGM.Length;
            for(int i = 0; i < num; i++)
            {
                if(m_BGM[i].mID == id)
                {
                    return m_BGM[i];
                }
            }
        }
        else if(type == eSoundType.SE)
        {
            int num = m_SE.Length;
            for(int i = 0; i < num; i++)
            {
                if(m_SE[i].mID == id)
                {
                    return m_SE[i];
                }
            }
        }
        else if(type == eSoundType.VOICE)
        {
            int num = m_VOICE.Length;
            for(int i = 0; i < num; i++)
            {
                if(m_VOICE[i].mID == id)
                {
                    return m_VOICE[i];
                }
            }
        }

        return null;
    }
}
