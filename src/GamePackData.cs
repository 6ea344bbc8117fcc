using UnityEngine;

/// <summary>
/// One game pack: its product, bundle, items, licence flag, prices and sale dates. The defaults are
/// set in the inspector on GlobalGameData and deep-copied at start, because the copies change at
/// run time. DateTime here is the project's own type.
/// </summary>
[System.Serializable]
public class GamePackData
{
	/// <summary>
	/// A pack counts as new for this many days after its sale start.
	/// </summary>
	private const int NEW_MARK_DAYS = 30;

	public GamePackType packType = GamePackType.None;
	public ChargeType chargeType = ChargeType.None;
	public AssetBundleID abID = AssetBundleID.None;
	public GamePackItemData[] item = new GamePackItemData[0];

	public bool chargeFlag;
	public DateTime chargeDate = new DateTime();
	public int chargePrice;
	public int chargeSalePrice;
	public DateTime chargeStartDate = new DateTime();
	public DateTime chargeEndDate = new DateTime();
	public DateTime chargeSaleStart = new DateTime();
	public DateTime chargeSaleEnd = new DateTime();

	public string strPackName = string.Empty;
	public string packNameFrame = string.Empty;
	public string uiAtlasPath = string.Empty;
	public string urlShopDetail = string.Empty;

	/// <summary>
	/// Deep copy: items and every date are new objects; null item slots stay null.
	/// </summary>
	public static GamePackData CloneObj(GamePackData src)
	{
		if (src == null) {
			return null;
		}
		GamePackData dst = (GamePackData)src.MemberwiseClone();
		dst.chargeDate = CloneDate(src.chargeDate);
		dst.chargeStartDate = CloneDate(src.chargeStartDate);
		dst.chargeEndDate = CloneDate(src.chargeEndDate);
		dst.chargeSaleStart = CloneDate(src.chargeSaleStart);
		dst.chargeSaleEnd = CloneDate(src.chargeSaleEnd);
		if (src.item != null) {
			dst.item = new GamePackItemData[src.item.Length];
			for (int i = 0; i < src.item.Length; i++) {
				dst.item[i] = GamePackItemData.CloneObj(src.item[i]);
			}
		}
		return dst;
	}

	internal static DateTime CloneDate(DateTime src)
	{
		if (src == null) {
			return new DateTime();
		}
		return new DateTime(src.datetime);
	}

	/// <summary>
	/// 1 while now lies in the sale period [chargeStartDate, chargeEndDate], else 0. An unset
	/// bound leaves that side open.
	/// </summary>
	public int CompareChargePeriod(System.DateTime now)
	{
		return IsInside(now, chargeStartDate, chargeEndDate, true) ? 1 : 0;
	}

	/// <summary>
	/// Sale inside the discount window, New within 30 days after the sale start, Limit for a pack
	/// with an end date, else None.
	/// </summary>
	public GamePackMarkType GetGamePackMark(System.DateTime now)
	{
		if (IsSale(now)) {
			return GamePackMarkType.Sale;
		}
		if (chargeStartDate != null && chargeStartDate.IsValid()) {
			System.DateTime start = chargeStartDate.datetime;
			if (start <= now && now < start.AddDays(NEW_MARK_DAYS)) {
				return GamePackMarkType.New;
			}
		}
		if (chargeEndDate != null && chargeEndDate.IsValid()) {
			return GamePackMarkType.Limit;
		}
		return GamePackMarkType.None;
	}

	/// <summary>
	/// The sale price inside the discount window, else the regular price.
	/// </summary>
	public int GetGamePackPrice(System.DateTime now)
	{
		return IsSale(now) ? chargeSalePrice : chargePrice;
	}

	private bool IsSale(System.DateTime now)
	{
		return IsInside(now, chargeSaleStart, chargeSaleEnd, false);
	}

	/// <summary>
	/// With openBounds an unset bound is open; without it both bounds must be set.
	/// </summary>
	private static bool IsInside(System.DateTime now, DateTime from, DateTime to, bool openBounds)
	{
		bool validFrom = (from != null && from.IsValid());
		bool validTo = (to != null && to.IsValid());
		if (!openBounds && (!validFrom || !validTo)) {
			return false;
		}
		if (validFrom && now < from.datetime) {
			return false;
		}
		if (validTo && now > to.datetime) {
			return false;
		}
		return true;
	}
}
