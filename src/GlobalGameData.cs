/*
 * Keeps app-wide game-pack state in one MonoBehaviour that persists across scenes, and wraps the
 * PlayerPrefs keys the app stores. On Awake the first instance registers itself and builds the
 * working pack array. It then overlays the saved favorite and purchase flags; any later instance
 * destroys its own GameObject. Lookups, sorted pack lists and favorite lists all read that working
 * array, and SaveFavorite and SaveChargeItem update it and PlayerPrefs together. The remaining
 * members are load/save pairs for single settings that write through PlayerPrefs.Save, plus an int
 * dictionary held only in memory.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalGameData : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys. Per-type values add "_" and the enum name, for example "ChargeItem_" +
	/// chargeType. Favorite keys are built inline in LoadFavorite and SaveFavorite.
	/// </summary>
	private const string PREF_KEY_FAVORITE_DELETE_SCREEN_FAST = "favoriteScreenFast";
	private const string PREF_KEY_REVIEW_FILL = "reviewFill";
	private const string PREF_KEY_REVIEW_STARTUP = "reviewStartup";
	private const string PREF_KEY_CHARGE_ITEM = "ChargeItem";
	private const string PREF_KEY_CHARGE_DATE = "ChargeDate";
	private const string PREF_KEY_CHARGE_STATE = "ChargeState";
	private const string PREF_KEY_CHARGE_STATE_ORDER = "ChargeState_orderId";
	private const string PREF_KEY_OSHIRASE_URL = "Oshirase_top_url";
	private const string PREF_KEY_OSHIRASE_VIEWDATE = "Oshirase_top_viewdate";
	private const string PREF_KEY_OSHIRASE_LIST_VIEWDATE = "Oshirase_list_viewdate";
	private const string PREF_KEY_ParticularAbout_Fast = "ParticularAbout_Fast";
	private const string PREF_KEY_Otameshi_PlayNum = "Otameshi_PlayNum";
	private const string PREF_KEY_JSONDATA = "Json_GPLD";
	private const string PREF_KEY_SOUND_VOLUME = "SoundVolume";
	/// <summary>
	/// Persisted as its int value under ChargeState_{type}. A missing key reads back as 0, which is
	/// None.
	/// </summary>
	public enum ChargeState
	{
		None,
		Start,
		Success,
		SendGA
	}
	/// <summary>
	/// Chooses the filter and sort order that GetGamePackDataList applies.
	/// </summary>
	public enum GPDList_SortType
	{
		None,
		ShopList,
		GamePackList,
		GamePackAllList,
	}
	public const string WPI_Key_SelectGamePack = "Select_GamePack_Type";
	public const string WPI_Key_SelectGamePackItem = "Select_GamePack_Item";
	public const string WPI_Key_SelectFavorite = "Select_Favorite_Flag";
	public const string WPI_Key_ShopBack = "Shop_Back";
	public const string WPI_Key_ShopGamePack = "Shop_GamePack_Type";
	//--------------------------------
	private static GlobalGameData m_Instance;
	/// <summary>
	/// Logs a warning and returns null until some instance's Awake has run.
	/// </summary>
	public static GlobalGameData Instance
	{
		get
		{
			if (m_Instance == null)
			{
				Debug.LogWarning("GlobalGameData instance Null");
			}
			return m_Instance;
		}
	}
	/// <summary>
	/// Inspector toggle: setting it during play makes the next Update wipe all PlayerPrefs and the
	/// asset cache once.
	/// </summary>
	[SerializeField]
	private bool m_ClearDataFlag;
	/// <summary>
	/// Serialized default packs. Their indexes line up with m_gamepackData, and LoadFavorite reads
	/// their items as fallback values.
	/// </summary>
	[SerializeField]
	private GamePackData[] m_gamepackDataDefault;
	/// <summary>
	/// Only the first instance sets m_Instance and builds data. Any later instance destroys its
	/// whole GameObject.
	/// </summary>
	void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
			DontDestroyOnLoad(this);
			CopyGamePackData();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	void Update()
	{
		if (m_ClearDataFlag)
		{
			// The flag is cleared before the wipe so the wipe runs once per toggle, not every
			// frame.
			m_ClearDataFlag = false;
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			Caching.CleanCache();
		}
	}
	//--------------------------------
	private GamePackData[] m_gamepackData;
	/// <summary>
	/// Builds the working array at the same length as the defaults, leaving null wherever a default
	/// slot is null. It then applies saved favorites and purchases. Every getter here indexes
	/// m_gamepackData, which stays null until this has run.
	/// </summary>
	private void CopyGamePackData()
	{
		m_gamepackData = new GamePackData[m_gamepackDataDefault.Length];
		for (int i = 0; i < m_gamepackDataDefault.Length; ++i)
		{
			if (m_gamepackDataDefault[i] == null)
			{
				continue;
			}
			m_gamepackData[i] = GamePackData.CloneObj(m_gamepackDataDefault[i]);
		}
		LoadFavorite();
		LoadChargeItem();
	}
	/// <summary>
	/// Linear search that returns the first non-null pack whose packType matches, or null.
	/// </summary>
	public GamePackData GetGamePackData(GamePackType type)
	{
		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			if (m_gamepackData[i].packType != type)
			{
				continue;
			}
			return m_gamepackData[i];
		}
		return null;
	}
	public GamePackData GetGamePackData(ChargeType type)
	{
		// None is rejected up front so it never matches packs that have no charge type.
		if (type == ChargeType.None)
		{
			return null;
		}
		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			if (m_gamepackData[i].chargeType != type)
			{
				continue;
			}
			return m_gamepackData[i];
		}
		return null;
	}

	/// <summary>
	/// Builds a new list on each call, but the entries are the shared working GamePackData objects,
	/// so changes made through them are seen everywhere.
	/// </summary>
	public List<GamePackData> GetGamePackDataList(GPDList_SortType type)
	{
		List<GamePackData> list = new List<GamePackData>();
		switch (type)
		{
			// Keeps array order and skips null slots and packs of type None.
			case GPDList_SortType.None:
				for (int i = 0; i < m_gamepackData.Length; ++i)
				{
					if (m_gamepackData[i] == null)
					{
						continue;
					}
					if (m_gamepackData[i].packType == GamePackType.None)
					{
						continue;
					}
					list.Add(m_gamepackData[i]);
				}
				break;

			case GPDList_SortType.ShopList:			// 課金系
				{
					// Keeps chargeable packs only when CompareChargePeriod against now returns a
					// nonzero value; a zero result leaves the pack out of the shop.
					System.DateTime sdtNow = System.DateTime.Now;
					for (int i = 0; i < m_gamepackData.Length; ++i)
					{
						if (m_gamepackData[i] == null)
						{
							continue;
						}
						if (m_gamepackData[i].packType == GamePackType.None)
						{
							continue;
						}
						if (m_gamepackData[i].chargeType == ChargeType.None)
						{
							continue;
						}
						int iRes = m_gamepackData[i].CompareChargePeriod(sdtNow);
						if ((iRes < 0) || (0 < iRes))
						{
							list.Add(m_gamepackData[i]);
						}
					}
					//---- ソート ----
					// 購入済みのものは最後に, 新しい順
					// ↑アップデートで新しいアイテムを導入した場合を考慮して、発売開始日で比較
					// 発売開始日が同じ場合は、Packタイプで比較。
					list.Sort((GamePackData a, GamePackData b) =>
					{
						// Unpurchased packs come before purchased ones, then the later
						// chargeStartDate first, then the lower packType. Example: two unpurchased
						// packs that started on the 1st and the 5th put the 5th first, because
						// iRes > 0 for it returns -1.
						int iRes = a.chargeStartDate.datetime.CompareTo(b.chargeStartDate.datetime);
						if (a.chargeFlag && (b.chargeFlag == false))
						{
							return 1;
						}
						if ((a.chargeFlag == false) && b.chargeFlag)
						{
							return -1;
						}
						if (iRes < 0)
						{
							return 1;
						}
						else if (iRes > 0)
						{
							return -1;
						}
						int iRes2 = 0;
						if (a.packType < b.packType)
						{
							iRes2 = -1;
						}
						else if (a.packType > b.packType)
						{
							iRes2 = 1;
						}
						if (iRes2 < 0)
						{
							return -1;
						}
						else if (iRes2 > 0)
						{
							return 1;
						}
						return 0;
					});
				}
				break;

			case GPDList_SortType.GamePackList:			// 有料, and 無料sample
			case GPDList_SortType.GamePackAllList:		// すべて
				{
					System.DateTime sdtNow = System.DateTime.Now;
					for (int i = 0; i < m_gamepackData.Length; ++i)
					{
						if (m_gamepackData[i] == null)
						{
							continue;
						}
						if (m_gamepackData[i].packType == GamePackType.None)
						{
							continue;
						}
						// GamePackList keeps packs with a nonzero period result plus purchased
						// packs with a zero result. GamePackAllList keeps every non-null pack
						// whose type is not None.
						if (type == GPDList_SortType.GamePackList)
						{
							int iRes = m_gamepackData[i].CompareChargePeriod(sdtNow);
							if ((iRes < 0) || (0 < iRes))
							{
								list.Add(m_gamepackData[i]);
							}
							else if (m_gamepackData[i].chargeFlag)
							{
								list.Add(m_gamepackData[i]);
							}
						}
						else
						{
							list.Add(m_gamepackData[i]);
						}
					}
					//---- ソート ----
					// 購入済みのものを先頭に
					list.Sort((GamePackData a, GamePackData b) =>
					{
						// Precedence: N0_otamesi placement, then purchased before unpurchased,
						// then date rules within each group.
						if (a == b)
						{
							return 0;
						}
						// N0_otamesi sorts after a purchased pack and before an unpurchased one,
						// so it sits between the two groups.
						if (a.packType == GamePackType.N0_otamesi)
						{
							if (b.chargeFlag == true)
							{
								return 1;
							}
							return -1;
						}
						if (b.packType == GamePackType.N0_otamesi)
						{
							if (a.chargeFlag == true)
							{
								return -1;
							}
							return 1;
						}
						if (a.chargeFlag && (b.chargeFlag == false))
						{
							return -1;
						}
						if ((a.chargeFlag == false) && b.chargeFlag)
						{
							return 1;
						}
						if (a.chargeFlag && b.chargeFlag)
						{
							// 購入済み
							// 購入日が新しい順
							// 購入日が同じ場合は、Packタイプで比較。
							System.DateTime dt = a.chargeDate.datetime;
							// Both purchased: the newer chargeDate goes first, then the lower
							// packType.
							int iRes = dt.CompareTo(b.chargeDate.datetime);
							if (iRes < 0)
							{
								return 1;
							}
							else if (iRes > 0)
							{
								return -1;
							}
							int iRes2 = 0;
							if (a.packType < b.packType)
							{
								iRes2 = -1;
							}
							else if (a.packType > b.packType)
							{
								iRes2 = 1;
							}
							if (iRes2 < 0)
							{
								return -1;
							}
							else if (iRes2 > 0)
							{
								return 1;
							}
						}
						else
						{
							// 未購入
							int iResA = a.CompareChargePeriod(sdtNow);
							int iResB = b.CompareChargePeriod(sdtNow);
							// Both unpurchased. (x < 0) || (0 < x) tests for a nonzero period
							// result, and (0 <= x) && (0 >= x) tests for zero. When both packs
							// fall in the same case, the later chargeStartDate goes first.
							if ((((iResA < 0) || (0 < iResA)) && ((iResB < 0) || (0 < iResB)))
							 || ((( 0 <= iResA) && ( 0 >= iResA)) && (( 0 <= iResB) && ( 0 >= iResB))))
							{
								// 課金前 or 課金後
								// 発売日が新しい順
								int iRes2 = 0;
								int iRes = a.chargeStartDate.datetime.CompareTo(b.chargeStartDate.datetime);
								if (iRes < 0)
								{
									iRes2 = 1;
								}
								else if (iRes > 0)
								{
									iRes2 = -1;
								}
								if (iRes2 < 0)
								{
									return -1;
								}
								else if (iRes2 > 0)
								{
									return 1;
								}
							}
							else
							{
								// Mixed cases: a nonzero result sorts before a zero one, so iResA
								// = 1 and iResB = 0 returns -1.
								if ((iResA < 0) || (0 < iResA))
								{
									if ((0 <= iResB) && (0 >= iResB))
									{
										// 課金前 < 課金後
										return -1;
									}
								}
								if ((0 <= iResA) && (0 >= iResA))
								{
									if ((iResB < 0) || (0 < iResB))
									{
										// 課金後 > 課金前
										return 1;
									}
								}
							}
						}
						// Anything not separated above counts as equal, and List.Sort is not
						// stable, so equal packs can come out in any order.
						return 0;
					});
				}
				break;
		}
		return list;
	}

	//--------------------------------
	[System.Serializable]
	public class FavoriteItemData
	{
		/// <summary>
		/// gpType plus itemIndex, the position in that pack's item array, identify the favorite,
		/// matching SaveFavorite's arguments. GetFavoriteList leaves workName empty.
		/// </summary>
		public GamePackType gpType;
		public int itemIndex;
		public DateTime date = new DateTime();
		public string workName = string.Empty;
	}
	/// <summary>
	/// Gathers every favorited item across all packs, newest favoriteDate first.
	/// </summary>
	public List<FavoriteItemData> GetFavoriteList()
	{
		List<FavoriteItemData> list = new List<FavoriteItemData>();
		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			for (int i2 = 0; i2 < m_gamepackData[i].item.Length; ++i2)
			{
				if (m_gamepackData[i].item[i2] == null)
				{
					continue;
				}
				if (m_gamepackData[i].item[i2].favoriteFlag == false)
				{
					continue;
				}
				FavoriteItemData data = new FavoriteItemData();
				data.gpType = m_gamepackData[i].packType;
				data.itemIndex = i2;
				data.date = new DateTime(m_gamepackData[i].item[i2].favoriteDate.datetime);
				list.Add(data);
			}
		}
		list.Sort((FavoriteItemData a, FavoriteItemData b) =>
		{
			int iRes = a.date.datetime.CompareTo(b.date.datetime);
			if (iRes < 0)
			{
				return 1;
			}
			else if (iRes > 0)
			{
				return -1;
			}
			return 0;
		});
		return list;
	}
	/// <summary>
	/// Fixed limit of 6. Nothing in this class enforces it when favorites are saved.
	/// </summary>
	public int GetFavoriteEntryNumMax()
	{
		return 6;
	}
	/// <summary>
	/// Counts favorites with the same skips as GetFavoriteList, without building a list.
	/// </summary>
	public int GetFavoriteEntryNum()
	{
		int iRes = 0;
		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			for (int i2 = 0; i2 < m_gamepackData[i].item.Length; ++i2)
			{
				if (m_gamepackData[i].item[i2] == null)
				{
					continue;
				}
				if (m_gamepackData[i].item[i2].favoriteFlag == false)
				{
					continue;
				}
				++iRes;
			}
		}
		return iRes;
	}
	/// <summary>
	/// Keys look like "GPD_" + packType + "_" + index + "_favoriteFlag" (or "_favoriteDate"). The
	/// matching default item supplies the value whenever a key is missing.
	/// </summary>
	private void LoadFavorite()
	{
		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			for (int i2 = 0; i2 < m_gamepackData[i].item.Length; ++i2)
			{
				if (m_gamepackData[i].item[i2] == null)
				{
					continue;
				}
				int iRes = PlayerPrefs.GetInt("GPD_" + m_gamepackData[i].packType + "_" + i2 + "_favoriteFlag", ((m_gamepackDataDefault[i].item[i2].favoriteFlag == false) ? 0 : 1));
				m_gamepackData[i].item[i2].favoriteFlag = ((iRes != 0) ? true : false);
				string strDataText = PlayerPrefs.GetString("GPD_" + m_gamepackData[i].packType + "_" + i2 + "_favoriteDate", m_gamepackDataDefault[i].item[i2].favoriteDate.ToString());
				m_gamepackData[i].item[i2].favoriteDate = new DateTime(strDataText);
			}
		}
	}
	/// <summary>
	/// Returns without change for an unknown pack or an index outside 0..item.Length-1, and writes
	/// only when the flag actually changes. Setting a favorite stamps the current time and clearing
	/// resets the date, which is what GetFavoriteList sorts on.
	/// </summary>
	public void SaveFavorite(GamePackType gpType, int itemIndex, bool flag)
	{
		GamePackData obj = GetGamePackData(gpType);
		if (obj == null)
		{
			return;
		}
		if ((itemIndex < 0) || (obj.item.Length <= itemIndex))
		{
			return;
		}
		if (obj.item[itemIndex].favoriteFlag != flag)
		{
			if (flag)
			{
				obj.item[itemIndex].favoriteFlag = true;
				obj.item[itemIndex].favoriteDate = new DateTime(System.DateTime.Now);
			}
			else
			{
				obj.item[itemIndex].favoriteFlag = false;
				obj.item[itemIndex].favoriteDate = new DateTime();
			}
			PlayerPrefs.SetInt("GPD_" + gpType + "_" + itemIndex + "_favoriteFlag", ((obj.item[itemIndex].favoriteFlag == false) ? 0 : 1));
			PlayerPrefs.SetString("GPD_" + gpType + "_" + itemIndex + "_favoriteDate", obj.item[itemIndex].favoriteDate.ToString());
			PlayerPrefs.Save();
		}
	}
	//--------------------------------
	public bool LoadFavoriteScreenFast()
	{
		// Booleans are stored as 0 or 1 and read as false when the key is absent. The other bool
		// settings below follow the same pattern.
		return (PlayerPrefs.GetInt(PREF_KEY_FAVORITE_DELETE_SCREEN_FAST, 0) != 0) ? true : false;
	}
	public void SaveFavoriteScreenFast(bool flag)
	{
		PlayerPrefs.SetInt(PREF_KEY_FAVORITE_DELETE_SCREEN_FAST, ((flag == false) ? 0 : 1));
		PlayerPrefs.Save();
	}
	//--------------------------------
	public bool LoadReviewFill()
	{
		return (PlayerPrefs.GetInt(PREF_KEY_REVIEW_FILL, 0) != 0) ? true : false;
	}
	public void SaveReviewFill(bool flag)
	{
		PlayerPrefs.SetInt(PREF_KEY_REVIEW_FILL, ((flag == false) ? 0 : 1));
		PlayerPrefs.Save();
	}
	//--------------------------------
	public int LoadReviewStartup()
	{
		// Returns 0 when nothing has been stored.
		return PlayerPrefs.GetInt(PREF_KEY_REVIEW_STARTUP, 0);
	}
	public void SaveReviewStartup(int num)
	{
		PlayerPrefs.SetInt(PREF_KEY_REVIEW_STARTUP, num);
		PlayerPrefs.Save();
	}
	//--------------------------------
	private void LoadChargeItem()
	{
		// Restores each chargeable pack's flag and date from ChargeItem_{chargeType} and
		// ChargeDate_{chargeType}. A missing date falls back to the text of
		// System.DateTime.MinValue.
		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			if (m_gamepackData[i].chargeType == ChargeType.None)
			{
				continue;
			}
			int iRes = PlayerPrefs.GetInt(PREF_KEY_CHARGE_ITEM + "_" + m_gamepackData[i].chargeType, 0);
			bool dataFlag = (iRes != 0) ? true : false;
			string key = PREF_KEY_CHARGE_DATE + "_" + m_gamepackData[i].chargeType;
			string strDataText;
			{
				System.DateTime dt = System.DateTime.MinValue;
				strDataText = PlayerPrefs.GetString(key, dt.ToString());
			}
			m_gamepackData[i].chargeFlag = dataFlag;
			m_gamepackData[i].chargeDate = new DateTime(strDataText);
		}
	}
	/// <summary>
	/// Re-reads one charge type, applies it to every pack of that type and returns the stored flag,
	/// even when no pack matches.
	/// </summary>
	public bool LoadChargeItem(ChargeType type)
	{
		int iRes = PlayerPrefs.GetInt(PREF_KEY_CHARGE_ITEM + "_" + type, 0);
		bool dataFlag = (iRes != 0) ? true : false;
		string key = PREF_KEY_CHARGE_DATE + "_" + type;
		string strDataText;
		{
			System.DateTime dt = System.DateTime.MinValue;
			strDataText = PlayerPrefs.GetString(key, dt.ToString());
		}

		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			if (m_gamepackData[i].chargeType == ChargeType.None)
			{
				continue;
			}
			if (m_gamepackData[i].chargeType != type)
			{
				continue;
			}
			m_gamepackData[i].chargeFlag = dataFlag;
			m_gamepackData[i].chargeDate = new DateTime(strDataText);
		}
		return dataFlag;
	}
	/// <summary>
	/// Stamps one shared current time on every matching pack and in PlayerPrefs. The date is
	/// rewritten even when flag is false.
	/// </summary>
	public void SaveChargeItem(ChargeType type, bool flag)
	{
		DateTime dt = new DateTime(System.DateTime.Now);
		for (int i = 0; i < m_gamepackData.Length; ++i)
		{
			if (m_gamepackData[i] == null)
			{
				continue;
			}
			if (m_gamepackData[i].chargeType == ChargeType.None)
			{
				continue;
			}
			if (m_gamepackData[i].chargeType != type)
			{
				continue;
			}
			m_gamepackData[i].chargeFlag = flag;
			m_gamepackData[i].chargeDate = dt;
		}
		PlayerPrefs.SetInt(PREF_KEY_CHARGE_ITEM + "_" + type, (flag == false) ? 0 : 1);
		PlayerPrefs.SetString(PREF_KEY_CHARGE_DATE + "_" + type, dt.ToString());
		PlayerPrefs.Save();
	}
	public ChargeState LoadChargeState(ChargeType type)
	{
		int iRes = PlayerPrefs.GetInt(PREF_KEY_CHARGE_STATE + "_" + type, 0);
		// Enum.ToObject does not validate, so a stored int outside the enum gives an unnamed
		// ChargeState value.
		ChargeState state = (ChargeState)System.Enum.ToObject(typeof(ChargeState), iRes);
		return state;
	}
	public string LoadChargeState_OrderID(ChargeType type)
	{
		string orderId = PlayerPrefs.GetString(PREF_KEY_CHARGE_STATE_ORDER + "_" + type, string.Empty);
		return orderId;
	}
	/// <summary>
	/// Passes no order id, so any order id saved earlier for this type stays in place.
	/// </summary>
	public void SaveChargeState(ChargeType type, ChargeState chargeState)
	{
		SaveChargeState(type, chargeState, null);
	}
	public void SaveChargeState(ChargeType type, ChargeState chargeState, string orderId)
	{
		PlayerPrefs.SetInt(PREF_KEY_CHARGE_STATE + "_" + type, (int)chargeState);
		// The state is always written, but only a non-empty order id replaces the stored one.
		if (string.IsNullOrEmpty(orderId) == false)
		{
			PlayerPrefs.SetString(PREF_KEY_CHARGE_STATE_ORDER + "_" + type, orderId);
		}
		PlayerPrefs.Save();
	}
	//--------------------------------
	public static string LoadOshiraseUrl()
	{
		// An empty value and a missing key are both reported as null.
		string url = PlayerPrefs.GetString(PREF_KEY_OSHIRASE_URL, string.Empty);
		if (string.IsNullOrEmpty(url))
		{
			return null;
		}
		return url;
	}
	public static void SaveOshiraseUrl(string url)
	{
		PlayerPrefs.SetString(PREF_KEY_OSHIRASE_URL, url);
		PlayerPrefs.Save();
	}
	public static DateTime LoadOshiraseViewDate()
	{
		// Returns null until SaveOshiraseViewDate has stored the current local time as text.
		string strData = PlayerPrefs.GetString(PREF_KEY_OSHIRASE_VIEWDATE, string.Empty);
		if (string.IsNullOrEmpty(strData))
		{
			return null;
		}
		return new DateTime(strData);
	}
	public static void SaveOshiraseViewDate()
	{
		PlayerPrefs.SetString(PREF_KEY_OSHIRASE_VIEWDATE, System.DateTime.Now.ToString());
		PlayerPrefs.Save();
	}
	public static DateTime LoadOshiraseListViewDate()
	{
		// Same pattern as the top view date, under a separate key for the list.
		string strData = PlayerPrefs.GetString(PREF_KEY_OSHIRASE_LIST_VIEWDATE, string.Empty);
		if (string.IsNullOrEmpty(strData))
		{
			return null;
		}
		return new DateTime(strData);
	}
	public static void SaveOshiraseListViewDate()
	{
		PlayerPrefs.SetString(PREF_KEY_OSHIRASE_LIST_VIEWDATE, System.DateTime.Now.ToString());
		PlayerPrefs.Save();
	}
	//--------------------------------
	public bool LoadParticularAboutFast()
	{
		int iRes = PlayerPrefs.GetInt(PREF_KEY_ParticularAbout_Fast, 0);
		return (iRes != 0) ? true : false;
	}
	public void SaveParticularAboutFast(bool flag)
	{
		PlayerPrefs.SetInt(PREF_KEY_ParticularAbout_Fast, ((flag == false) ? 0 : 1));
		PlayerPrefs.Save();
	}
	//--------------------------------
	public int LoadPlayNumOtameshi()
	{
		// Defaults to 0. SavePlayNumOtameshi stores whatever total it is given.
		return PlayerPrefs.GetInt(PREF_KEY_Otameshi_PlayNum, 0);
	}
	public void SavePlayNumOtameshi(int num)
	{
		PlayerPrefs.SetInt(PREF_KEY_Otameshi_PlayNum, num);
		PlayerPrefs.Save();
	}
	//--------------------
	public static Json_GamePackListData LoadJsonData()
	{
		// A missing or empty string returns null instead of being deserialized.
		string strData = PlayerPrefs.GetString(PREF_KEY_JSONDATA, string.Empty);
		if (string.IsNullOrEmpty(strData))
		{
			return null;
		}
		return JsonData.ToData<Json_GamePackListData>(strData);
	}
	public static void SaveJsonData(Json_GamePackListData jd)
	{
		PlayerPrefs.SetString(PREF_KEY_JSONDATA, JsonData.ToJson<Json_GamePackListData>(jd, false));
		PlayerPrefs.Save();
	}
	//--------------------
	public float LoadSoundVolume(eSoundType type)
	{
		// Volume per sound type, 1 when unset. SaveSoundVolume clamps to 0..1, so 1.5 is stored as
		// 1.
		return PlayerPrefs.GetFloat(PREF_KEY_SOUND_VOLUME + "_" + type, 1f);
	}
	public void SaveSoundVolume(eSoundType type, float vol)
	{
		PlayerPrefs.SetFloat(PREF_KEY_SOUND_VOLUME + "_" + type, Mathf.Clamp01(vol));
		PlayerPrefs.Save();
	}
	//--------------------------------
	private Dictionary<string, int> m_workParameterInt = new Dictionary<string, int>();
	/// <summary>
	/// Held in memory only and never written to PlayerPrefs; setting an existing key overwrites its
	/// value.
	/// </summary>
	public void SetWorkParamInt(string key, int obj)
	{
		if (m_workParameterInt.ContainsKey(key))
		{
			m_workParameterInt[key] = obj;
		}
		else
		{
			m_workParameterInt.Add(key, obj);
		}
	}
	public bool IsWorkParamInt(string key)
	{
		int iRes = 0;
		if (m_workParameterInt.TryGetValue(key, out iRes))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns 0 for an absent key, so use IsWorkParamInt to tell that apart from a stored 0.
	/// </summary>
	public int GetWorkParamInt(string key)
	{
		int iRes = 0;
		if (m_workParameterInt.TryGetValue(key, out iRes))
		{
			return iRes;
		}
		return 0;
	}
}
