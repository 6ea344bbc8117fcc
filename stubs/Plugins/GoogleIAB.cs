// Stand-in for Prime31's Google IAB plug-in (Android billing): a store where nothing is paid. It answers one
// frame later by messages to the ShopScript object: a purchase fails (ChargeItemError), a restore finds
// nothing (EndRestore). Only a test's own call to ReportPurchase/ReportOwned, made after the app started
// (init), makes it report a purchase; each start clears them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		private static readonly List<string> s_purchases = new List<string>();
		private static string[] s_owned = new string[0];
		private static int s_orderNo = 0;

		// The app's start: a store where nothing is paid yet.
		public static void init(string publicKey)
		{
			s_purchases.Clear();
			s_owned = new string[0];
		}

		public static void enableLogging(bool shouldEnable)
		{
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		public static void queryInventory(string[] skus)
		{
			string[] owned = s_owned;
			Answer(delegate(GameObject shop) {
				foreach (string sku in owned) {
					if (Array.IndexOf(skus, sku) >= 0) {
						shop.SendMessage("RestoreItem", sku + " , " + NewOrderId());
					}
				}
				shop.SendMessage("EndRestore");
			});
		}

		public static void purchaseProduct(string sku)
		{
			bool paid = s_purchases.Remove(sku);
			Answer(delegate(GameObject shop) {
				if (paid) {
					shop.SendMessage("ChargeItem", sku + " , " + NewOrderId());
				} else {
					shop.SendMessage("ChargeItemError");
				}
			});
		}

		// Tests only: the next purchaseProduct of this sku succeeds.
		public static void ReportPurchase(string sku)
		{
			s_purchases.Add(sku);
		}

		// Tests only: from now on queryInventory reports these skus as owned (none clears it).
		public static void ReportOwned(params string[] skus)
		{
			s_owned = skus;
		}

		private static string NewOrderId()
		{
			s_orderNo++;
			return "GPA.0000-0000-0000-" + s_orderNo.ToString("00000");
		}

		private static void Answer(Action<GameObject> send)
		{
			UnityEngine.Host.Later(delegate {
				if (ShopScript.Instance != null) {
					send(ShopScript.Instance.gameObject);
				}
			});
		}
	}
}
