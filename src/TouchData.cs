using UnityEngine;

#region 変数用クラス

/// <summary>
/// 各種データ
/// </summary>
public class TouchData{
	/// <summary>
	/// タッチの位置X
	/// </summary>
	public float posx = 0;
	/// <summary>
	/// タッチの位置Y
	/// </summary>
	public float posy = 0;
	/// <summary>
	/// タッチの状態
	/// </summary>
	public TouchPhase phase = TouchPhase.Canceled;
	/// <summary>
	/// タッチのフィンガーID
	/// </summary>
	public int fingerId = -1;
	
	/// <summary>
	/// 位置情報を返却
	/// </summary>
	/// <returns>位置情報</returns>
	public Vector3 GetPos(){
		// Z is always 0. Until a touch is stored, phase is Canceled and fingerId is -1, so check
		// those before using the position.
		return new Vector3(posx, posy, 0);
	}
	
	/// <summary>
	/// 位置情報を返却
	/// </summary>
	/// <returns>位置情報</returns>
	public Vector3 GetPos(float posz){
		return new Vector3(posx, posy, posz);
	}
}
#endregion
