/*
 * Replies 0 to the caller if any non-null object in checkList is active itself. Otherwise it
 * replies 1, including when the list is empty or null.
 */
using UnityEngine;

namespace pack6_item4
{
	public class CheckClear : MonoBehaviour
	{
		public GameObject[] checkList;

		private void Check(GameObject go)
		{
			int sendIndex = 1;
			if (this.checkList != null) {
				for (int i = 0; i < this.checkList.Length; i++) {
					if (this.checkList[i] != null) {
						if (this.checkList[i].activeSelf) {
							sendIndex = 0;
							break;
						}
					}
				}
			}
			go.SendMessage("OnReturnSendMessage", sendIndex, SendMessageOptions.DontRequireReceiver);
		}
	}
}
