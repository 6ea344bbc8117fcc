/*
 * Replies with a random 0, 1 or 2, rerolled so it never equals the previous call's value. The
 * first call may return any of the three.
 */
using UnityEngine;

namespace pack6_item4
{
	public class RandomScript : MonoBehaviour
	{
		private int prev = -1;

		private void GetRandom(GameObject go)
		{
			Debug.Log("Random");
			int rand = Random.Range(0, 3);
			while (rand == this.prev) {
				rand = Random.Range(0, 3);
			}
			this.prev = rand;
			go.SendMessage("OnReturnSendMessage", rand, SendMessageOptions.DontRequireReceiver);
		}
	}
}
