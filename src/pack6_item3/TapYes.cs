/*
 * Handles a tap by clearing slot multiTouchDataIndex in every data in dataList, switching
 * spineAnimLoop to G-4_no_item, then replying 0 to the caller.
 */
using UnityEngine;

namespace pack6_item3
{
	public class TapYes : MonoBehaviour
	{
		[Space(15)]
		public ActionGameCoreData[] dataList;

		public int multiTouchDataIndex;

		public ActionSpineData spineAnimLoop;

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void Tap(GameObject go)
		{
			foreach (ActionGameCoreData data in dataList) {
				data.SetMultiTouchData(this.multiTouchDataIndex, null);
			}
			spineAnimLoop.SetAnimName("G-4_no_item");
			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}
	}
}
