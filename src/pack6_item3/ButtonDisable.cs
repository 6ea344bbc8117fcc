/*
 * Clears the first node's step in this object's MultiTouchData, then sends OnReturnSendMessage to
 * the given object.
 */
using UnityEngine;

namespace pack6_item3
{
	// パレット無効化クラス
	public class ButtonDisable : MonoBehaviour {
		
		//指定したオブジェクトの入力を無効にする
		void Disable(GameObject go){
			MultiTouchData disable = GetComponent<MultiTouchData>();
			disable.nodeList[0].step = null;
			//endに通達
			go.SendMessage ("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}
	}
}
