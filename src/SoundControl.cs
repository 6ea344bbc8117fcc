/*
 * Plays, tracks and controls 2D and 3D sounds through one scene-persistent controller that owns
 * fixed pools of audio channels, one pool for each sound type. SoundData sets are registered by
 * part, and Play looks up a clip's settings in them. Play then takes the first idle channel of the
 * requested type and returns an integer handle that packs the part, the sound ID and the channel
 * index. Later calls use that handle or a part and ID filter to stop, pause, resume, move or
 * re-pitch channels. Update advances fades and reapplies the per-type master volume on every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

/* *
		PlayID		bit
					12[ePart] 12[eID] 8[ch]

 *
*/

/* ----------------------------------------------------------------- */
// class SoundControl
// note : Global Class
/* ----------------------------------------------------------------- */
public class SoundControl : MonoBehaviour {

	/* ----------------------------------------------------------------- */
	// instance
	/* ----------------------------------------------------------------- */
	private static SoundControl m_Instance = null;

	/* ----------------------------------------------------------------- */
	// member
	/* ----------------------------------------------------------------- */
	[SerializeField]
	[Range(1,256)]
	private int m_ChannelNumBGM = 1;				// BGM
	/// <summary>
	/// Like the BGM count above, this channel count is read only once, by InitChannel during Awake.
	/// Changing it later has no effect on channels that already exist. The Range attribute keeps
	/// each count within 1 to 256, which fits the 8-bit channel field of a play handle.
	/// </summary>
	[SerializeField]
	[Range(1,256)]
	private int m_ChannelNumSE = 8;				// SE
	[SerializeField]
	[Range(1,256)]
	private int m_ChannelNumVOICE = 4;			// VOICE

	/// <summary>
	/// Jagged array indexed first by the int value of eSoundType and then by channel index. Slot 0
	/// of each pool is created from scratch and the other slots are cloned from it.
	/// </summary>
	private SoundControl.ChannelData[][]			m_Channel = null;

	/// <summary>
	/// Holds one multiplier for each sound type. It is serialized, but InitChannel replaces it with
	/// a new array filled with 1.0, so inspector values do not survive Awake.
	/// </summary>
	[SerializeField]
	private float[]						m_MasterVolume = null;

	/// <summary>
	/// Holds at most one SoundData for each part. Play returns -1 for any part that is not
	/// registered here.
	/// </summary>
	private Dictionary<eSoundPart, SoundData>	m_Data = new Dictionary<eSoundPart, SoundData>();

	/* =================================================================== */
	// public

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public static SoundControl Instance {
		// Returns the stored instance even when it is null. In that case it only logs a warning,
		// so callers must handle a null result themselves.
		get {
			if (m_Instance == null) {
				Debug.LogWarning("SoundControl instance Null");
			}
			return m_Instance;
		}
	}

	/* =================================================================== */
	// willbe private

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	void Awake() {
		// The first instance builds its channels and becomes the shared instance that persists
		// across scene loads. Any later instance destroys its own GameObject, so only one pool of
		// channels ever exists.
		if (m_Instance == null) {
			this.InitChannel();
			m_Instance = this;
			DontDestroyOnLoad(this);
		} else {
			Debug.LogWarning("Not Support Multi SoundControl");
			Destroy(this.gameObject);
		}
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	void Start () {}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	void Update () {
		// UpdateChannel runs once per frame. This is what applies master-volume changes and
		// advances every fade.
		this.UpdateChannel();
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void SetMasterVolume(eSoundType type, float mv) {
		// The value is stored without clamping. Each channel of this type picks it up on the next
		// Update, and Play also applies it directly to the channel it is about to start.
		m_MasterVolume[(int)type] = mv;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void SetData(SoundData sd) {
		// Registering a second SoundData for a part that is already registered first calls
		// ClearData on the old one. That stops its sounds of every type and removes the entry, so
		// the Add below cannot collide with an existing key.
		eSoundPart part = sd.GetSoundPart();
		if (m_Data.ContainsKey(part) == true) {
			ClearData( m_Data[part] );
		}
		m_Data.Add(part, sd);
		return;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void ClearData(SoundData sd) {
		eSoundPart part = sd.GetSoundPart();
		// Nothing happens unless the registered entry for this part is the very object passed in,
		// as compared by GetInstanceID. A stale SoundData therefore cannot unregister a newer one
		// that shares its part. On a match, every channel of every type that is playing this part
		// is stopped immediately.
		if (m_Data.ContainsKey(part) == true && m_Data[part].GetInstanceID() == sd.GetInstanceID()) {
			for (int type = 0; type < (int)eSoundType.NUMMAX; type += 1) {
				this.Stop( (eSoundType)type, part );
			}
			m_Data.Remove(part);
		}
		return;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsData(eSoundPart part) {
		if (m_Data.ContainsKey(part) == true) {
			return true;
		}
		return false;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	private int ToPlayID(eSoundPart part, eSoundID id, int chIndex) {
		// The handle packs the part into bits 20 and up, the ID into bits 8 to 19 and the channel
		// into bits 0 to 7, each masked first. For example, part 3, ID 5 and channel 2 give
		// (3<<20)|(5<<8)|2 = 3147010.
		return ((((int)part & 0xFFF) << 20) | (((int)id & 0xFFF) << 8) | (chIndex & 0xFF));
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	private int PlayID_To_ChIndex(int playid) {
		// Takes the low 8 bits as the channel index. The failure value -1 decodes to channel 255.
		return (playid & 0xFF);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	private eSoundID PlayID_To_SoundID(int playid) {
		// Takes bits 8 to 19 as the ID. Any value of 101 or more becomes -1, so the handle -1
		// (whose field is 0xFFF) decodes to -1 here.
		int wSoundID = (playid >> 8) & 0xFFF;
		if (wSoundID < 0) { wSoundID = -1; }
		if (wSoundID >= 101) { wSoundID = -1; }
		return (eSoundID)wSoundID;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	private eSoundPart PlayID_To_SoundPart(int playid) {
		// Takes bits 20 to 31 as the part. Any value of 33 or more becomes -1, so a -1 handle
		// decodes to -1 for the part as well.
		int wSoundPart = (playid >> 20) & 0xFFF;
		if (wSoundPart < 0) { wSoundPart = -1; }
		if (wSoundPart >= 33) { wSoundPart = -1; }
		return (eSoundPart)wSoundPart;
	}
	
	/* ----------------------------------------------------------------- */
	// init
	/* ----------------------------------------------------------------- */
	private void InitChannel() {

		// Both arrays are sized by eSoundType.NUMMAX, and each type's master volume starts at 1.0.
		m_Channel = new SoundControl.ChannelData[ (int)eSoundType.NUMMAX ][];
		m_MasterVolume = new float[ (int)eSoundType.NUMMAX ];

		for (int type = 0, tnum = (int)eSoundType.NUMMAX; type < tnum; type += 1) {

			m_MasterVolume[type] = 1.0f;

			// Only BGM, SE and VOICE have a pool size set in this chain. The pool for each of them
			// gets its length from the matching serialized count.
			if (type == (int)eSoundType.BGM) {
				m_Channel[type] = new SoundControl.ChannelData[m_ChannelNumBGM];
			}
			else if (type == (int)eSoundType.SE) {
				m_Channel[type] = new SoundControl.ChannelData[m_ChannelNumSE];
			}
			else if (type == (int)eSoundType.VOICE) {
				m_Channel[type] = new SoundControl.ChannelData[m_ChannelNumVOICE];
			}

			// Channel 0 is built from the prefab, or by hand if there is none, and parented to
			// this controller. All higher channels are copies of it, so any setup applied to
			// channel 0 carries over to the rest.
			m_Channel[type][0] = SoundControl.ChannelData.CreateChannelData(
								 (eSoundType)type, 0,
								 this.gameObject
							 );
			
			// The loop starts at 1 because slot 0 already holds the channel the others are copied
			// from. With a count of 1, no clones are made.
			for (int i = 1, max = m_Channel[type].Length; i < max; i += 1) {

				m_Channel[type][i] = SoundControl.ChannelData.CloneChannelData(
									 (eSoundType)type, i,
									 m_Channel[type][0]
								 );

			}
		}

		return;
	}

	/* ----------------------------------------------------------------- */
	// update
	/* ----------------------------------------------------------------- */
	private void UpdateChannel() {

		// Guards against Update running before InitChannel has built the pools.
		if (m_Channel == null) { return; }

		for (int i = m_Channel.Length, type = 0; type < i; type += 1) {

			if (m_Channel[type] == null) { continue; }

			for (int j = m_Channel[type].Length, n = 0; n < j; n += 1) {

				if (m_Channel[type][n] == null) { continue; }

				// The master volume is applied before UpdateFade on purpose. SetMasterVolume
				// resets the source volume to mVolume times the master, which is 0 during a
				// fade-in. UpdateFade then overwrites that value with the faded level. If the
				// order were reversed, a fading channel would be set back to its resting volume
				// every frame.
				m_Channel[type][n].SetMasterVolume( m_MasterVolume[type] );
				if (m_Channel[type][n].IsPlay() == false) { continue; }

				m_Channel[type][n].UpdateFade( Time.deltaTime );
			}
		}
	}

	/* ----------------------------------------------------------------- */
	// control
	/* ----------------------------------------------------------------- */
	private int SearchChannelSpace(eSoundType type) {

		int Itype = (int)(type);
		// Returns -1 when the pools are missing or the type has no pool, so callers can tell this
		// case apart from a valid channel index.
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return -1;
		}

		// 空き？
		for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

			// A channel counts as busy while its pause count is above zero, even though its source
			// is silent. Paused channels are therefore never handed out again. When every channel
			// is busy the result is -1, and no playing sound is taken over.
			if (m_Channel[Itype][ch] == null) { continue; }
			if (m_Channel[Itype][ch].IsPlay() == true) { continue; }

			return ch;
		}

		return -1;	// not
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public int Play(eSoundType type, eSoundPart part, eSoundID id) {
		// Plays without a fade, so the sound starts at its full configured volume.
		return Play(type, part, id, 0.0f);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public int Play(eSoundType type, eSoundPart part, eSoundID id, float fadeTime) {

		// Play checks the pool, then a free channel, then the registration of the part, then the
		// sound info. It returns -1 as soon as any of these steps fails, and in that case no
		// channel state is changed.
		if (m_Data == null) { return -1; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return -1;
		}

		// 空き？
		int ch = this.SearchChannelSpace(type);
		if (ch < 0) { return -1; }

		// 登録チェック
		if (m_Data.ContainsKey(part) == false) {
			return -1;
		}

		// GetSoundInfo returns null when the registered data has no entry for this type and ID. In
		// that case Play fails with -1.
		SoundData.SoundInfo sdsi = m_Data[part].GetSoundInfo(type, id);
		if (sdsi == null) { return -1; }

		// 置換え更新
		eSoundID wchgID = sdsi.mID ;
		// The channel is tagged with the ID taken from the first looked-up info. The playback
		// settings, however, may come from one of its alternates. This lets queries and stops by
		// the requested ID still find the channel while the alternate clip plays.
		if (sdsi.mAlternate != null && sdsi.mAlternate.Length > 0) {
	
			//置換え
			int alterIndex = sdsi.mAlternateIndex;
			// A stored index that has gone out of range is clamped to the list's bounds rather
			// than rejected.
			if (alterIndex < 0) { alterIndex = 0; }
			if (alterIndex >= sdsi.mAlternate.Length) { alterIndex = sdsi.mAlternate.Length - 1; }

			// The rotation index is stored on the shared SoundInfo, so it carries over between
			// calls. For example, with three alternates and an index of 2, this call plays
			// alternate 2 and leaves the index at 0 for the next call. The index moves on even if
			// the alternate's lookup below fails.
			sdsi.mAlternateIndex += 1 ;
			if (sdsi.mAlternateIndex >= sdsi.mAlternate.Length) { sdsi.mAlternateIndex = 0 ; }

			// The alternate's own volume, loop, pitch and clip replace the original info's. A
			// missing alternate makes Play return -1.
			sdsi = m_Data[part].GetSoundInfo(type, sdsi.mAlternate[alterIndex]);
			if (sdsi == null) { return -1; }
		}

		// The master volume is set before playback so the first audible volume is already scaled,
		// without waiting for the next Update.
		m_Channel[Itype][ch].SetMasterVolume( m_MasterVolume[Itype] );
		if (m_Channel[Itype][ch].Play2D(part, wchgID, sdsi, fadeTime) == true) {
			// Play2D always returns true, so reaching this point yields a valid handle built from
			// the part, the tagged ID and the channel index.
			return this.ToPlayID(part, wchgID, ch);
		}

		return -1;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public int Play(eSoundType type, eSoundPart part, eSoundID id, float px, float py, float pz) {
		return Play(type, part, id, px, py, pz, 0.0f);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public int Play(eSoundType type, eSoundPart part, eSoundID id, float px, float py, float pz, float fadeTime) {

		// This follows the same checks and alternate rotation as the 2D overload. The only
		// difference is that the channel is placed at the given world position before it plays.
		if (m_Data == null) { return -1; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return -1;
		}

		// 空き？
		int ch = this.SearchChannelSpace(type);
		if (ch < 0) { return -1; }

		// 登録チェック
		if (m_Data.ContainsKey(part) == false) {
			return -1;
		}

		SoundData.SoundInfo sdsi = m_Data[part].GetSoundInfo(type, id);
		if (sdsi == null) { return -1; }

		// 置換え更新
		eSoundID wchgID = sdsi.mID ;
		if (sdsi.mAlternate != null && sdsi.mAlternate.Length > 0) {
	
			//置換え
			int alterIndex = sdsi.mAlternateIndex;
			if (alterIndex < 0) { alterIndex = 0; }
			if (alterIndex >= sdsi.mAlternate.Length) { alterIndex = sdsi.mAlternate.Length - 1; }

			sdsi.mAlternateIndex += 1 ;
			if (sdsi.mAlternateIndex >= sdsi.mAlternate.Length) { sdsi.mAlternateIndex = 0 ; }

			sdsi = m_Data[part].GetSoundInfo(type, sdsi.mAlternate[alterIndex]);
			if (sdsi == null) { return -1; }
		}

		m_Channel[Itype][ch].SetMasterVolume( m_MasterVolume[Itype] );
		// Play3D moves the channel's GameObject to the given position. It does not change
		// spatialBlend, so how the position affects the sound depends on the source's existing
		// setting, which channel creation sets to 0.
		if (m_Channel[Itype][ch].Play3D(part, wchgID, sdsi, px, py, pz, fadeTime) == true) {
			return this.ToPlayID(part, wchgID, ch);
		}

		return -1;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPlay_PlayID(eSoundType type, int playID) {

		// All handle-based methods fail quietly and return false or nothing when the controller is
		// not initialised or the type has no pool.
		if (m_Data == null) { return false; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return false;
		}

		// These lines unpack the handle into its three fields so each one can be checked against
		// the channel's current state.
		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid &&
			m_Channel[Itype][chIndex].IsPlay() == true) {
			// A handle counts as playing only if its channel index is in range, the channel still
			// carries the same part and ID, neither of them is the invalid marker, and the channel
			// is busy (playing or paused). Channels are reused, so a handle also matches a later
			// play of the same sound on the same channel.
			return true;
		}

		return false;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPlay_SoundID(eSoundType type, eSoundPart part, eSoundID id) {

		// Filters run from wide to narrow. An invalid part matches every channel of the type, an
		// invalid ID matches every channel of the given part, and otherwise both the part and the
		// ID must match. The result is true as soon as one busy channel passes the filter.
		if (m_Data == null) { return false; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return false;
		}

		// An invalid part here means any sound of this type, whatever its ID argument.
		if (part == eSoundPart.Part_Invalid) {
			// サウンドタイプ内のいずれかを再生中か
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }

				return true;
			}

		}
		else if (id == eSoundID.ID_Invalid) {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }

				return true;
			}
		}
		else {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundID(id)     == false) { continue; }

				return true;
			}
		}

		return false;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPlay(eSoundType type, eSoundPart part) {
		// Asks whether anything registered under this part is busy on this type's channels.
		return IsPlay_SoundID(type, part, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPlay(eSoundType type) {
		// Asks whether any channel of the type is busy, including paused channels.
		return IsPlay_SoundID(type, eSoundPart.Part_Invalid, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void SetPlayPos(eSoundType type, int playID, float px, float py, float pz) {

		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid) {

			// Unlike IsPlay_PlayID, this check does not require the channel to be busy. A handle
			// whose part and ID still match can therefore move a channel even when it has gone
			// idle.
			m_Channel[Itype][chIndex].SetPos(px, py, pz);
		}

		return;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void SetPitch(eSoundType type, int playID, float pitch) {

		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid) {

			// The new pitch goes straight to the AudioSource and lasts until the next Play on that
			// channel resets it from the sound info.
			m_Channel[Itype][chIndex].SetPitch(pitch);
		}
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop_PlayID(eSoundType type, int playID) {
		// Stops at once, with no fade-out.
		this.Stop_PlayID(type, playID, 0.0f);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop_PlayID(eSoundType type, int playID, float fadeTime) {

		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid) {
			// With a fade time above zero, the channel keeps its part and ID until UpdateFade
			// finishes the fade and stops it. During that time the handle still matches.
			m_Channel[Itype][chIndex].Stop(fadeTime);
		}

		return;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop_SoundID(eSoundType type, eSoundPart part, eSoundID id) {
		// Stops the matching sounds at once, with no fade-out.
		this.Stop_SoundID(type, part, id, 0.0f);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop_SoundID(eSoundType type, eSoundPart part, eSoundID id, float fadeTime) {

		// This uses the same three-level filter as IsPlay_SoundID, but it acts on every matching
		// busy channel rather than stopping at the first one.
		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		if (part == eSoundPart.Part_Invalid) {
			// すべてか
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }

				m_Channel[Itype][ch].Stop(fadeTime);
			}

		}
		else if (id == eSoundID.ID_Invalid) {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }

				m_Channel[Itype][ch].Stop(fadeTime);
			}
		}
		else {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundID(id) == false) { continue; }

				m_Channel[Itype][ch].Stop(fadeTime);
			}
		}
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop(eSoundType type) {
		// Stops every channel of the type at once.
		this.Stop_SoundID(type, eSoundPart.Part_Invalid, eSoundID.ID_Invalid, 0.0f);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop(eSoundType type, float fadeTime) {
		this.Stop_SoundID(type, eSoundPart.Part_Invalid, eSoundID.ID_Invalid, fadeTime);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop(eSoundType type, eSoundPart part) {
		this.Stop_SoundID(type, part, eSoundID.ID_Invalid, 0.0f);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Stop(eSoundType type, eSoundPart part, float fadeTime) {
		this.Stop_SoundID(type, part, eSoundID.ID_Invalid, fadeTime);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Pause_PlayID(eSoundType type, int playID) {

		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid) {
			// Each call increases the channel's pause count by one, so pauses nest and need the
			// same number of plain Unpause calls to undo them.
			m_Channel[Itype][chIndex].Pause();
		}

		return;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Pause_SoundID(eSoundType type, eSoundPart part, eSoundID id) {

		// This uses the same filter as Stop_SoundID and adds one level of pause to each matching
		// busy channel. A channel that is already paused gets its count raised without any change
		// to the source.
		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		if (part == eSoundPart.Part_Invalid) {
			// すべてか
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }

				m_Channel[Itype][ch].Pause();
			}
		}
		else if (id == eSoundID.ID_Invalid) {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }

				m_Channel[Itype][ch].Pause();
			}
		}
		else {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundID(id) == false) { continue; }

				m_Channel[Itype][ch].Pause();
			}
		}
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Pause(eSoundType type) {
		this.Pause_SoundID(type, eSoundPart.Part_Invalid, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Pause(eSoundType type, eSoundPart part) {
		this.Pause_SoundID(type, part, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Unpause_PlayID(eSoundType type, int playID) {

		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid) {
			// Passing false removes a single level of pause. Playback resumes only when the count
			// reaches zero.
			m_Channel[Itype][chIndex].Unpause(false);
		}

		return;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Unpause_SoundID(eSoundType type, eSoundPart part, eSoundID id) {

		// Removes one level of pause from each matching busy channel.
		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		if (part == eSoundPart.Part_Invalid) {
			// すべてか
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }

				m_Channel[Itype][ch].Unpause(false);
			}
		}
		else if (id == eSoundID.ID_Invalid) {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }

				m_Channel[Itype][ch].Unpause(false);
			}
		}
		else {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundID(id) == false) { continue; }

				m_Channel[Itype][ch].Unpause(false);
			}
		}
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Unpause(eSoundType type) {
		this.Unpause_SoundID(type, eSoundPart.Part_Invalid, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void Unpause(eSoundType type, eSoundPart part) {
		this.Unpause_SoundID(type, part, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void UnpauseForcibly_PlayID(eSoundType type, int playID) {

		// Forced resume clears the whole pause count, however many times the channel was paused.
		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid) {
			// Passing true makes Unpause reset the count to zero and restart the source right
			// away.
			m_Channel[Itype][chIndex].Unpause(true);
		}

		return;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void UnpauseForcibly_SoundID(eSoundType type, eSoundPart part, eSoundID id) {

		// Clears every pause level on the matching busy channels and resumes them.
		if (m_Data == null) { return; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return;
		}

		if (part == eSoundPart.Part_Invalid) {
			// すべてか
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }

				m_Channel[Itype][ch].Unpause(true);
			}
		}
		else if (id == eSoundID.ID_Invalid) {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }

				m_Channel[Itype][ch].Unpause(true);
			}
		}
		else {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundID(id) == false) { continue; }

				m_Channel[Itype][ch].Unpause(true);
			}
		}
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void UnpauseForcibly(eSoundType type) {
		this.UnpauseForcibly_SoundID(type, eSoundPart.Part_Invalid, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public void UnpauseForcibly(eSoundType type, eSoundPart part) {
		this.UnpauseForcibly_SoundID(type, part, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPause_PlayID(eSoundType type, int playID) {

		// This runs the same handle check as IsPlay_PlayID but requires the channel to be paused
		// instead of just busy.
		if (m_Data == null) { return false; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return false;
		}

		int chIndex      = this.PlayID_To_ChIndex(playID);
		eSoundID   wID   = this.PlayID_To_SoundID(playID);
		eSoundPart wPart = this.PlayID_To_SoundPart(playID);

		// インデックス判定だけだと怪しいので情報も見る
		// また、無効設定も見る
		if (0 <= chIndex && chIndex < m_Channel[Itype].Length && m_Channel[Itype][chIndex].CheckSoundPart(wPart) == true && wPart != eSoundPart.Part_Invalid &&
			m_Channel[Itype][chIndex].CheckSoundID(wID) == true && wID != eSoundID.ID_Invalid &&
			m_Channel[Itype][chIndex].IsPause() == true) {
			return true;
		}

		return false;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPause_SoundID(eSoundType type, eSoundPart part, eSoundID id) {

		// Returns true if any busy channel that passes the part and ID filter is currently paused.
		if (m_Data == null) { return false; }

		int Itype = (int)(type);
		if (m_Channel == null || Itype >= m_Channel.Length || m_Channel[Itype] == null) {
			return false;
		}

		if (part == eSoundPart.Part_Invalid) {
			// サウンドタイプ内のいずれかがポーズ中か
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].IsPause() == true) { return true; }
			}

		}
		else if (id == eSoundID.ID_Invalid) {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }

				if (m_Channel[Itype][ch].IsPause() == true) { return true; }
			}
		}
		else {
			for (int i = m_Channel[Itype].Length, ch = 0; ch < i; ch += 1) {

				if (m_Channel[Itype][ch].IsPlay() == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundPart(part) == false) { continue; }
				if (m_Channel[Itype][ch].CheckSoundID(id) == false) { continue; }

				if (m_Channel[Itype][ch].IsPause() == true) { return true; }
			}
		}

		return false;
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPause(eSoundType type) {
		return IsPause_SoundID(type, eSoundPart.Part_Invalid, eSoundID.ID_Invalid);
	}

	/* ----------------------------------------------------------------- */
	/* ----------------------------------------------------------------- */
	public bool IsPause(eSoundType type, eSoundPart part) {
		return IsPause_SoundID(type, part, eSoundID.ID_Invalid);
	}

	/* =================================================================== */
	/* =================================================================== */
	[System.Serializable]
	private class ChannelData {
		/// <summary>
		/// These tags are what every part, ID and handle query compares against. Play2D and Play3D
		/// set them, and an immediate Stop resets them to the invalid markers.
		/// </summary>
		public eSoundPart		mSoundPart;		// ソースのパート指定
		public eSoundID			mSoundID;		// ソースのID

		public GameObject		mGameObj;
		public AudioSource		mSource;

		/// <summary>
		/// Counts nested pauses. Any value above zero keeps the channel reserved even though its
		/// source is not playing.
		/// </summary>
		public int				mPauseFlag;

		public Vector3			mPosition;

		/// <summary>
		/// mVolume is the sound's own level before scaling, and the AudioSource volume is this
		/// value times mMasterVolume. For example, 0.8 with a master of 0.5 sets the source to 0.4.
		/// </summary>
		public float			mVolume;
		public float			mMasterVolume;

		/// <summary>
		/// mFadeTime counts up towards mFadeTimeMax, and the volume is interpolated from
		/// mFadeStartVolume to mFadeEndVolume.
		/// </summary>
		public float			mFadeTime;
		public float			mFadeTimeMax;			// 時間 0.0f でフェード処理は無い
		public float			mFadeStartVolume;
		public float			mFadeEndVolume;

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public ChannelData() {}

		/// <summary>
		/// A fade is active exactly while mFadeTimeMax is positive. UpdateFade and an immediate
		/// Stop reset it to 0.
		/// </summary>
		public bool IsFade() {
			if (mFadeTimeMax > 0.0f) {
				return true;
			}
			return false;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public static ChannelData CreateChannelData(eSoundType type, int index, GameObject parent) {
			
			// This builds a silent, inactive channel under the parent object, either from a prefab
			// in Resources or as a plain GameObject with an AudioSource added.
			ChannelData ch = new ChannelData();
			GameObject  wgo = null ;

			// プレファブから
			Object prefab = Resources.Load("/Sound/ChannelData", typeof(GameObject));
			// When the prefab loads, the channel is created from it and takes its AudioSource.
			// Otherwise a bare object is named and built by hand. Both paths use the same naming
			// scheme of type plus index.
			if (prefab != null) {
				wgo = Instantiate(prefab) as GameObject;

				if (type == eSoundType.BGM) {
					wgo.name = "audio_bgm_" + index;
				}
				else if (type == eSoundType.SE) {
					wgo.name = "audio_se_" + index;
				}
				else if (type == eSoundType.VOICE) {
					wgo.name = "audio_voice_" + index;
				}
				else {
					wgo.name = "audio_" + type.ToString() + "_" + index;
				}

				ch.mSource = wgo.GetComponent(typeof(AudioSource)) as AudioSource;
			}
			else {

				// 手動で作る
				if (type == eSoundType.BGM) {
					wgo = new GameObject("audio_bgm_" + index);
				}
				else if (type == eSoundType.SE) {
					wgo = new GameObject("audio_se_" + index);
				}
				else if (type == eSoundType.VOICE) {
					wgo = new GameObject("audio_voice_" + index);
				}
				else {
					wgo = new GameObject("audio_" + type.ToString() + "_" + index);
				}

				ch.mSource = wgo.AddComponent(typeof(AudioSource)) as AudioSource;
			}
			ch.mGameObj = wgo;

			// The channel starts inactive. Play2D and Play3D activate it, and an immediate Stop
			// deactivates it again.
			wgo.SetActive(false);
			wgo.transform.parent = parent.transform;
			wgo.transform.localPosition = Vector3.zero;
			wgo.transform.localRotation = Quaternion.identity;
			wgo.transform.localScale    = Vector3.one;

			AudioSource wsrc = wgo.GetComponent<AudioSource>();
			wsrc.clip = null;
			wsrc.mute = false;
			wsrc.playOnAwake = false;
			wsrc.loop   = false;
			wsrc.volume = 0.0f;
			wsrc.pitch  = 1.0f;
			// Whichever path built the channel, its source is reset to silent, non-looping,
			// unmuted, normal pitch and fully 2D.
			wsrc.spatialBlend = 0.0f;	// Default 0(2D)


			// The invalid part and ID mean a fresh channel matches no handle and no specific part
			// or ID query.
			ch.mSoundPart = eSoundPart.Part_Invalid;
			ch.mSoundID   = eSoundID.ID_Invalid;

			ch.mPauseFlag = 0;

			ch.mPosition = new Vector3(0.0f, 0.0f, 0.0f);

			ch.mVolume       = 0.0f;
			ch.mMasterVolume = 1.0f;

			ch.mFadeTime = 0.0f;
			ch.mFadeTimeMax = 0.0f;
			ch.mFadeStartVolume = 1.0f;
			ch.mFadeEndVolume   = 1.0f;

			return ch;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public static ChannelData CloneChannelData(eSoundType type, int index, ChannelData original) {
			// Returns null if the original channel or its AudioSource is missing, and logs an
			// error.
			if (original == null || original.mGameObj == null) {
				Debug.LogError("[Sound:Clone] Not Original-Channel");
				return null;
			}

			AudioSource oSrc = original.mGameObj.GetComponent<AudioSource>();
			if (oSrc == null) {
				Debug.LogError("[Sound:Clone] Not Original-Channel");
				return null;
			}

			ChannelData ch = new ChannelData();
			GameObject  wgo = null ;

			// プレファブから
			wgo = Object.Instantiate(original.mGameObj);

			if (type == eSoundType.BGM) {
				wgo.name = "audio_bgm_" + index;
			}
			else if (type == eSoundType.SE) {
				wgo.name = "audio_se_" + index;
			}
			else if (type == eSoundType.VOICE) {
				wgo.name = "audio_voice_" + index;
			}
			else {
				wgo.name = "audio_" + type.ToString() + "_" + index;
			}
			ch.mGameObj = wgo;

			ch.mSource = wgo.GetComponent(typeof(AudioSource)) as AudioSource;

			wgo.SetActive(false);
			// The copy shares the original's parent and local transform, so every channel in a
			// pool sits in the same place under the controller.
			wgo.transform.parent        = original.mGameObj.transform.parent;
			wgo.transform.localPosition = original.mGameObj.transform.localPosition;
			wgo.transform.localRotation = original.mGameObj.transform.localRotation;
			wgo.transform.localScale    = original.mGameObj.transform.localScale;
			
			AudioSource wsrcDef = wgo.GetComponent<AudioSource>();
			wsrcDef.clip             = oSrc.clip;
			wsrcDef.mute             = oSrc.mute;
			wsrcDef.playOnAwake      = oSrc.playOnAwake;
			wsrcDef.loop             = oSrc.loop;
			wsrcDef.volume           = oSrc.volume;
			wsrcDef.pitch            = oSrc.pitch;
			wsrcDef.spatialBlend     = oSrc.spatialBlend;	// Default 0(2D)

			// All tags, the pause count, volumes and fade state are copied, so a clone starts out
			// in the same state as channel 0.
			ch.mSoundPart = original.mSoundPart;
			ch.mSoundID   = original.mSoundID;

			ch.mPauseFlag = original.mPauseFlag;

			ch.mPosition = new Vector3(original.mPosition.x, original.mPosition.y, original.mPosition.z);

			ch.mVolume       = original.mVolume;
			ch.mMasterVolume = original.mMasterVolume;
			
			ch.mFadeTime = original.mFadeTime;
			ch.mFadeTimeMax = original.mFadeTimeMax;
			ch.mFadeStartVolume = original.mFadeStartVolume;
			ch.mFadeEndVolume   = original.mFadeEndVolume;

			return ch;
		}


		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public bool CheckSoundPart(eSoundPart part) {
			if (this.mSoundPart == part) {
				return true;
			}
			return false;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public bool CheckSoundID(eSoundID id) {
			if (this.mSoundID == id) {
				return true;
			}
			return false;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public bool IsPlay() {

			// A channel counts as playing while its source is audible, or while it is held by a
			// pause. The second case is what keeps paused channels reserved.
			if (this.mSource.isPlaying == true) {
				return true;
			}

			if (this.mPauseFlag > 0) {
				return true;
			}

			return false;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public bool IsPause() {

			// A channel is paused only when its pause count is above zero and the source is not
			// actually playing.
			if (this.mSource.isPlaying == true) {
				return false;
			}

			if (this.mPauseFlag > 0) {
				return true;
			}

			return false;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public bool Play2D(eSoundPart part, eSoundID sID, SoundData.SoundInfo sdsi, float fadeTime) {

			// 位置やフェードによる設定の影響あり
			// しかし呼び出し側は明確に反映したいものを返すため、
			// それまで持っている会わそのものに設定を入れておく
			this.mGameObj.SetActive(true);
			// A 2D play always places the channel at the world origin and clears any position left
			// over from an earlier 3D play.
			this.mPosition.Set(0.0f, 0.0f, 0.0f);
			this.mGameObj.transform.position = Vector3.zero;

			float vol = sdsi.mVolume;
			// With a fade time, the source starts at 0 and UpdateFade raises it to the info's
			// volume. For example, a 2-second fade to 0.8 reaches 0.2 after 0.5 seconds. Without a
			// fade time, the fade fields are set to the target and the fade is disabled.
			if (fadeTime > 0.0f) {
				this.mFadeTimeMax = fadeTime;
				this.mFadeTime    = 0.0f;
				this.mFadeStartVolume = 0.0f;
				this.mFadeEndVolume   = vol;

				vol = 0.0f;
			} else {
				this.mFadeTimeMax = 0.0f;
				this.mFadeTime    = 0.0f;
				this.mFadeStartVolume = vol;
				this.mFadeEndVolume   = vol;
			}

			// During a fade-in, mVolume stays 0 until UpdateFade finishes and sets it to the end
			// volume.
			this.mVolume = vol;
			this.mSource.volume = vol * this.mMasterVolume;

			bool flgLoop = sdsi.mLoop;
			this.mSource.loop = flgLoop;

			float Ipitch = sdsi.mPitch;
			this.mSource.pitch = Ipitch;

			// Tagging the part and ID and clearing the pause count is what makes this play visible
			// to handle and filter queries.
			this.mSoundPart = part;
			this.mSoundID   = sID;
			this.mPauseFlag = 0;

			this.mSource.clip = sdsi.mClip;
			this.mSource.Play();
			
			// Volume, loop and pitch are applied again after Play, so the values from the sound
			// info are the ones left on the source once playback begins.
			this.mSource.volume = vol * this.mMasterVolume;
			this.mSource.loop = flgLoop;
			this.mSource.pitch = Ipitch;
			
			return true;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public bool Play3D(eSoundPart part, eSoundID sID, SoundData.SoundInfo sdsi, float px, float py, float pz, float fadeTime) {

			// 位置やフェードによる設定の影響あり
			// しかし呼び出し側は明確に反映したいものを返すため、
			// それまで持っている会わそのものに設定を入れておく
			this.mGameObj.SetActive(true);

			// This is stored in mPosition and applied to the GameObject's world position.
			// Otherwise it matches Play2D step for step.
			this.mPosition.Set(px, py, pz);
			this.mGameObj.transform.position = this.mPosition;

			float vol = sdsi.mVolume;
			if (fadeTime > 0.0f) {
				this.mFadeTimeMax = fadeTime;
				this.mFadeTime    = 0.0f;
				this.mFadeStartVolume = 0.0f;
				this.mFadeEndVolume   = vol;

				vol = 0.0f;
			} else {
				this.mFadeTimeMax = 0.0f;
				this.mFadeTime    = 0.0f;
				this.mFadeStartVolume = vol;
				this.mFadeEndVolume   = vol;
			}

			this.mVolume = vol;
			this.mSource.volume = vol * this.mMasterVolume;

			bool flgLoop = sdsi.mLoop;
			this.mSource.loop = flgLoop;

			float Ipitch = sdsi.mPitch;
			this.mSource.pitch = Ipitch;

			this.mSoundPart = part;
			this.mSoundID   = sID;
			this.mPauseFlag = 0;

			this.mSource.clip = sdsi.mClip;
			this.mSource.Play();
			
			this.mSource.volume = vol * this.mMasterVolume;
			this.mSource.loop = flgLoop;
			this.mSource.pitch = Ipitch;

			return true;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void SetPos(float px, float py, float pz) {
			// Moves the channel's GameObject in world space and keeps mPosition in step with it.
			this.mPosition.Set(px, py, pz);
			this.mGameObj.transform.position = this.mPosition;
			return ;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void SetPitch(float pitch) {
			// Only the source's pitch changes. The channel keeps no copy of it.
			this.mSource.pitch = pitch;
			return ;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void SetVolume(float vol) {

			// During a fade, only the moving end of the fade is replaced. A rising fade gets a new
			// target, and a falling fade gets a new starting level. If start and end are equal,
			// only mVolume changes. Without a fade, the new volume is applied at once, scaled by
			// the master.
			if (this.IsFade() == true) {
				this.mVolume = vol;
				if (mFadeStartVolume < mFadeEndVolume) {
					// 上り
					mFadeEndVolume = vol;
				}
				else if (mFadeStartVolume > mFadeEndVolume) {
					// 下り
					mFadeStartVolume = vol;
				}
			}
			else {
				this.mVolume = vol;
				this.mSource.volume = vol * this.mMasterVolume;
			}

			return ;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void SetMasterVolume(float vol) {
			// The source volume is recomputed from mVolume, so any faded level set earlier is
			// overwritten until UpdateFade runs again.
			this.mMasterVolume = vol ;

			this.mSource.volume = this.mVolume * vol;

			return ;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void Stop(float fadeTime) {
			// A fade-out only sets up the fade. The channel keeps its tags and keeps playing until
			// UpdateFade reaches the end and calls Stop(0). For example, with a master of 0.5 and
			// a source volume of 0.3, the fade starts from 0.6.
			if (fadeTime > 0.0f) {
				// フェードアウト
				this.mFadeTimeMax = fadeTime;
				this.mFadeTime    = 0.0f;
				// The fade-out starts from the source's current level before the master volume,
				// so a fade-in still in progress continues downward from where it is.
				this.mFadeStartVolume = (this.mMasterVolume > 0.0f) ? this.mSource.volume / this.mMasterVolume : this.mVolume;
				this.mFadeEndVolume   = 0.0f;
			}
			else {
				// すぐ止める

				this.mFadeTimeMax = 0.0f;
				this.mFadeTime    = 0.0f;
				this.mFadeStartVolume = 0.0f;
				this.mFadeEndVolume   = 0.0f;

				// Resetting the tags to the invalid markers means no old handle or part and ID
				// filter can match this channel any more.
				this.mSoundPart = eSoundPart.Part_Invalid;
				this.mSoundID   = eSoundID.ID_Invalid;

				this.mSource.volume = 0.0f;
				this.mSource.loop = false;
				this.mPauseFlag = 0;
				if (this.mSource.isPlaying == true) { this.mSource.Stop(); }

				this.mSource.clip = null;

				// Deactivating the object, together with the cleared clip and pause count, returns
				// the channel to the idle state that SearchChannelSpace looks for.
				this.mGameObj.SetActive(false);
			}

			return ;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void Pause() {

			// Does nothing on an idle channel. On a busy one it adds a pause level, but it pauses
			// the source only if it is actually playing. For example, pausing twice leaves a count
			// of 2.
			if (this.IsPlay() == false) { return ; }
			this.mPauseFlag += 1;

			// 再生中なら一時停止する
			if (this.mSource.isPlaying == false) { return ; }
			this.mSource.Pause();

			return ;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void Unpause(bool clear) {

			// Each call removes one pause level. For example, after two pauses the first Unpause
			// leaves a count of 1 and the sound stays silent. The second call brings the count to
			// 0 and starts the source again.
			if (this.IsPlay() == false) { return ; }
			this.mPauseFlag -= 1;

			// The count is clamped at zero, and the source is started only if it has a clip and is
			// not already playing.
			if (this.mPauseFlag <= 0 || clear == true) {
				// 解除
				this.mPauseFlag = 0;

				if (this.mSource.isPlaying == false && this.mSource.clip != null) {
					this.mSource.Play();
				}
			}

			return ;
		}

		/* ----------------------------------------------------------------- */
		/* ----------------------------------------------------------------- */
		public void UpdateFade(float deltaTime) {
			// The fade advances only while the source is actually playing, so time spent paused
			// does not count towards the fade.
			if (this.IsPlay() == false) { return ; }
			if (this.mSource.isPlaying == false) { return ; }

			if (this.mFadeTimeMax > 0.0f) {
				this.mFadeTime += deltaTime ;
				// When the fade time runs out, a fade to zero or below stops the channel at once.
				// Any other fade settles mVolume at the end level. In both cases the fade state is
				// then cleared.
				if (this.mFadeTime >= this.mFadeTimeMax) {
					// 終了時間
					if (this.mFadeEndVolume <= 0.0f) {
						this.Stop(0.0f);
					}
					else {
						this.mVolume = this.mFadeEndVolume;
						this.mSource.volume = this.mVolume * this.mMasterVolume;
					}

					this.mFadeTime    = 0.0f;
					this.mFadeTimeMax = 0.0f;
				}
				else {
					// The elapsed fraction is clamped to the 0 to 1 range before the volume is
					// interpolated and scaled by the master volume.
					float normTime = Mathf.Clamp01( this.mFadeTime / this.mFadeTimeMax );

					this.mSource.volume = Mathf.Lerp(this.mFadeStartVolume, this.mFadeEndVolume, normTime) * this.mMasterVolume;
				}
			}

			return ;
		}
	}

}
