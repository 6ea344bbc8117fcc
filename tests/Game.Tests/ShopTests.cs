using UnityEngine;
using Xunit;

/// <summary>The pack list, the shop, the gate, purchase, restore and download.</summary>
public class ShopTests
{
	[Fact]
	public void ReportedPurchaseUnlocksSavesAndCachesThePack()
	{
		using (Play p = new Play()) {
			p.BuyColourPack();
			Assert.Equal(1, PlayerPrefs.GetInt("ChargeItem_Item_color", 0));
			Assert.True(AssetBundleController.Instance.IsCached(AssetBundleID.Pack_6));
			p.Start();
			p.UntilPart(ePart.Title);
			Assert.True(GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).chargeFlag);
		}
	}
}
