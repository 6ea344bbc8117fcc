/*
 * Wraps Google Play billing through Prime31.GoogleIAB: maps each ChargeType to a product ID,
 * starts purchases or inventory queries, and records results in GlobalGameData. UpdateBuy sets
 * shopWaitFlag, blocks input and fades out before starting the store call. Results come in through
 * ChargeItem, RestoreItem, EndRestore or ChargeItemError. EndRoading's coroutine fades back in,
 * clears the flags and turns input back on, which ends NetworkController's wait.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopScript : MonoBehaviour
{

	
	/// <summary>
	/// Product IDs sent to the store; the callbacks use the same table to map IDs back to
	/// ChargeType, so each ID must be unique. None has no entry.
	/// </summary>
	private Dictionary<ChargeType, string> m_id = new Dictionary<ChargeType, string>()
	{
		{ChargeType.Item_tabemono, "jp.brirafen.korenaani.item.tabemono1"},
		{ChargeType.Item_norimono, "jp.brirafen.korenaani.item.norimono1"},
		{ChargeType.Item_doubutu,  "jp.brirafen.korenaani.item.doubutsu1"},
		{ChargeType.Item_seikatu,  "jp.brirafen.korenaani.item.seikatsu1"},
		{ChargeType.Item_sizen,    "jp.brirafen.korenaani.item.shizen1"},
		{ChargeType.Item_color,    "jp.brirafen.korenaani.item.iro1"},
	};
	
	//非公開RSA公開鍵
	private const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	
	
	//---ここからshopつよいの買い物に必要な変数---
	public bool shopWaitFlag {
		get { return (shopwaitflag); }
	}

	/// <summary>
	/// True while a store request is running; NetworkController polls it through shopWaitFlag.
	/// </summary>
	private bool shopwaitflag = false;

	/// <summary>
	/// When set, startRoading and scer skip the fade; scer resets it, so it covers only one
	/// request.
	/// </summary>
	private bool m_fadeLoadingOFF = false;
	public	bool fadeLoadingOFF
	{
		set { m_fadeLoadingOFF = value; }
	}

	public bool isError {
		get { return (m_error); }
	}

	private bool	m_error = false;

	///////////////////
	#region instance
	private static ShopScript m_instance = null;

	public static ShopScript Instance
	{
		get { return (m_instance); }
		protected set { m_instance = value; }
	}

	private void Awake()
	{
		if (m_instance == null) {
			m_instance = this;
			DontDestroyOnLoad(this);
		} else {
			Debug.LogWarning ("Not Support Multi ShopScript");
			Destroy(gameObject);
		}

		//初期化
		Prime31.GoogleIAB.init(PUBLIC_KEY);
		Prime31.GoogleIAB.enableLogging(false);
		Prime31.GoogleIAB.setAutoVerifySignatures(true);
	}
	#endregion

	///////////////////

	// Use this for initialization
	void Start ()
	{
		buyCheck();
	}

	private void setAlreadyItem()
	{
		string[] ids = new string[m_id.Values.Count];
		m_id.Values.CopyTo(ids, 0);
		Prime31.GoogleIAB.queryInventory(ids);

	}

	/// <summary>
	/// Clears shopWaitFlag directly, which ends the restore wait loop in UpdateBuy; that loop then
	/// calls EndRoading itself.
	/// </summary>
	public void EndRestore()
	{
		Debug.Log("Restore End.");
		shopwaitflag = false;
	}

	void buyCheck()
	{

		shopwaitflag = false;
	}

	//コマンドをexportします。実際の通信...クエリ発行はここから *** 実際に使うときはコレで呼ぶ ***
	public IEnumerator UpdateBuy(ChargeType ctype)
	{
		// Returns at once while input is disabled, which also blocks a second request, since
		// startRoading disables input until scer turns it back on.
		if (Input.enabled == false) {
			yield break;
		}

		shopwaitflag = true;

		bool bGame = GlobalGameData.Instance.LoadChargeItem(ctype);

		yield return StartCoroutine(startRoading());

		// None means restore: the inventory is queried, and this coroutine waits for the flag to
		// clear before closing the loading state.
		if (ctype == ChargeType.None) {
			shopwaitflag = true;
			setAlreadyItem();
			while (shopwaitflag) yield return null;
			EndRoading();

		} else {
			if (bGame == false) {
				Debug.Log("Game buy.");
				
				shopwaitflag = true;
				
				if (bGame == false) {
					string id;
					// State Start is saved before purchaseProduct, so RestoreItem can later turn
					// an interrupted purchase into Success.
					if (m_id.TryGetValue(ctype, out id) != false) {
						GlobalGameData.Instance.SaveChargeState(ctype, GlobalGameData.ChargeState.Start);
						Prime31.GoogleIAB.purchaseProduct(id);
					} else {
						EndRoading();
					}
				} else {
					EndRoading();
				}
				
				//ここで通信中の処理に入る
				yield return 0;
			}
		}
		

		yield return 0;
	}

	public void StartChargeItem(string item)
	{
		// 購入の開始
		if( m_id.ContainsValue(item) ) {
			foreach (var kvp in m_id) {
				if (kvp.Value.Equals(item) == false) continue;
				break;
			}
		}
	}


	private IEnumerator startRoading()
	{
		// Input goes off and the error flag is cleared first, then the fade-out runs unless
		// fadeLoadingOFF is set.
		Input.enabled = false;
		m_error = false;

		yield return new WaitForEndOfFrame();

		if (m_fadeLoadingOFF == false) {
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(TransactionFade.Instance.startFadeOut());
			yield return new WaitForEndOfFrame();

		}
	}


	public void EndRoading()
	{
		StartCoroutine(scer());
	}

	//コールバックです、購入の成功を受け取る
	public void ChargeItem(string scd)
	{
		// Expects the item ID and purchase data joined by space-comma-space; a known ID marks its
		// pack bought and stores Success together with the purchase data.
		if (string.IsNullOrEmpty(scd) == false) {
			string[] separator = new string[]{ " , " };
			string[] splits = scd.Split(separator, StringSplitOptions.None);
			string item         = splits[0];
			string purchaseData = splits[1];

			if (m_id.ContainsValue(item) == true) {
				foreach (var kvp in m_id) {
					if (kvp.Value.Equals(item) == false) continue;
					
					GlobalGameData.Instance.SaveChargeItem(kvp.Key, true);

					GlobalGameData.Instance.SaveChargeState(kvp.Key, GlobalGameData.ChargeState.Success, purchaseData);
					break;
				}
			}
		}

		EndRoading();
	}

	//リストアしたアイテムを受け取ります
	public void RestoreItem(string scd)
	{
		// A restored ID marks its pack bought and raises only a Start state to Success; Success
		// and SendGA states are left as they are.
		if (string.IsNullOrEmpty(scd) == false) {
			string[] separator = new string[]{ " , " };
			string[] splits = scd.Split(separator, StringSplitOptions.None);
			string item         = splits[0];
			string purchaseData = splits[1];

			if (m_id.ContainsValue(item) == true) {
				foreach (var kvp in m_id) {
					if (kvp.Value.Equals(item) == false) continue;


					//ゲーム買い物をロード
					bool bGame = GlobalGameData.Instance.LoadChargeItem(kvp.Key);
					if (bGame == false) {
						//ゲーム買い物をセーブ
						GlobalGameData.Instance.SaveChargeItem(kvp.Key, true);
					}

					//ゲーム課金状態が買い物開始だった場合は成功扱いに置き換える
					GlobalGameData.ChargeState cs = GlobalGameData.Instance.LoadChargeState(kvp.Key);
					if (cs == GlobalGameData.ChargeState.Start) {
						GlobalGameData.Instance.SaveChargeState(kvp.Key, GlobalGameData.ChargeState.Success, purchaseData);
					}

					break;
				}
			}
		}

		EndRoading();
	}

	//コールバックです、購入の失敗を受け取る
	public void ChargeItemError()
	{
		// m_error stays true until the next startRoading, so callers can read isError once the
		// wait ends.
		m_error = true;
		EndRoading();
	}

	IEnumerator scer()
	{
		// Input is turned back on last, after the flags are reset, so a new UpdateBuy sees a clean
		// state.
		yield return new WaitForEndOfFrame();
		if (m_fadeLoadingOFF == false) {
			yield return StartCoroutine(TransactionFade.Instance.startFadeIn());

			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}

		m_fadeLoadingOFF = false;
		shopwaitflag = false;
		buyCheck();
		Input.enabled = true;
	}
}
