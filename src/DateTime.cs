/*
 * Wraps System.DateTime as a serializable string so Unity can save it: every write stores text,
 * every read parses that text back, and MinValue stands for no date.
 */
using System;
using UnityEngine;

/// ***************************************
/// <summary>
/// セーブデータに対応するデータ型ラップ
/// </summary>
[System.Serializable]
public class DateTime
{
	[SerializeField] string time;

	public DateTime()
	{
		datetime = System.DateTime.MinValue;
	}

	public DateTime(System.DateTime dt)
	{
		datetime = dt;
	}

	public DateTime(string t)
	{
		System.DateTime val;
		try {
			if(string.IsNullOrEmpty(t)){
				val = System.DateTime.MinValue;
			}else{
				val = System.DateTime.Parse(t);
			}
		}catch(Exception e){
			// Debug here resolves to the project's own Debug class rather than UnityEngine.Debug.
			Debug.Log("Exception DateTime :" + e.Message);
			val = System.DateTime.MinValue;
		}

		datetime = val;
	}

	public System.DateTime datetime
	{
		get
		{
			System.DateTime val = System.DateTime.MinValue;
			try {
				if(string.IsNullOrEmpty(time)){
					val = System.DateTime.MinValue;
				}else{
					val = System.DateTime.Parse(time);
				}
			}catch(Exception) {
				val = System.DateTime.MinValue;
			}
			return val;
		}
		set
		{
			if(value == System.DateTime.MinValue){
				// MinValue is stored as a placeholder that Parse rejects, so the getter's catch
				// turns it back into MinValue and IsValid reports false.
				time = "----/--/-- --:--:--";
			}else{
				time = value.ToString();
			}
		}
	}

	/// <summary>
	/// データが有効か
	/// </summary>
	public bool IsValid()
	{
		if(datetime == System.DateTime.MinValue){
			return false;
		}else{
			return true;
		}
	}

	public override string ToString()
	{
		return time;
	}
}
