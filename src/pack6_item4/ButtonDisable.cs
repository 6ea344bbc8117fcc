/*
 * Removes the step from the first touch node of this object's MultiTouchData, then replies 0 to
 * the caller.
 */
using UnityEngine;

namespace pack6_item4
{
	public class ButtonDisable : MonoBehaviour
	{
		private void Disable(GameObject go)
		{
			MultiTouchData obj = this.GetComponent<MultiTouchData>();
			obj.nodeList[0].step = null;
			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}
	}
}
