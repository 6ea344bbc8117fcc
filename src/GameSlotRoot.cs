/*
 * StartSlot logs, waits two seconds, logs again and sends OnReturnSendMessage with argument 0 to
 * the given object; InitSlot has an empty body.
 */
using UnityEngine;
using System.Collections;

public class GameSlotRoot : MonoBehaviour {

	public void InitSlot() {}
	private void StartSlot(GameObject go)
	{
		StartCoroutine(UpdateSlot(go));
	}

	private IEnumerator UpdateSlot(GameObject re)
	{
		Debug.Log("SendMessage:Start");
		yield return new WaitForSeconds(2f);
		Debug.Log("SendMessage:End");
		re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
	}
}
