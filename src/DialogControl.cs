/*
 * Persistent singleton that runs dialog open and close coroutines and tracks open dialogs in a
 * dictionary keyed by Unity instance ID. openDialog adds a dialog only after its open coroutine
 * completes, and closeDialog removes it only after close completes, so a dialog in the middle of a
 * transition is not counted as active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogControl : MonoBehaviour
{
	private static DialogControl m_Instance;
	public static DialogControl Instance{
		get{
			if(m_Instance == null){
				Debug.LogWarning("DialogControl instance Null");
			}
			
			return m_Instance;
		}
	}
	private Dictionary<int, DialogBase> m_activeDialogList = new Dictionary<int, DialogBase>();
	
	void Awake()
	{
		if (m_Instance == null) {
			m_Instance = this;
			// The first instance survives scene loads. Any later instance destroys its own
			// GameObject in the else branch.
			DontDestroyOnLoad (this);
		} else {
			Destroy (gameObject);
		}
	}

	public int getActiveDialogNum()
	{
		return m_activeDialogList.Count;
	}
	public DialogBase getActiveDialog(int index)
	{
		if (index < 0 || index >= getActiveDialogNum ()) {
			Debug.LogError ("DialogControl:指定されたインデックス["+index+"]は不正です.");
		}
		// Position follows the dictionary's key order, which Dictionary does not guarantee.
		int[] keys = new int[m_activeDialogList.Count];
		m_activeDialogList.Keys.CopyTo (keys, 0);
		return m_activeDialogList [keys [index]];
	}
	public IEnumerator openDialog(DialogBase dialog)
	{
		yield return StartCoroutine(dialog.open());
		// The ContainsKey check lets a dialog that is already listed be opened again without
		// Dictionary.Add throwing on the duplicate key.
		if(!m_activeDialogList.ContainsKey(dialog.GetInstanceID())){
			m_activeDialogList.Add(dialog.GetInstanceID(), dialog);
		}
	}
	public IEnumerator closeDialog(DialogBase dialog)
	{
		yield return StartCoroutine(dialog.close());
		if(m_activeDialogList.ContainsKey(dialog.GetInstanceID())){
			m_activeDialogList.Remove(dialog.GetInstanceID());
		}
	}
	public IEnumerator waitDialogAnimation(DialogBase dialog)
	{
		while ( dialog.isPlayingAnimation () ) {
			yield return 0;
		}
	}
	public void clearActiveDialogList()
	{
		// Only the tracking is cleared. The dialogs themselves are not closed or deactivated.
		m_activeDialogList.Clear ();
	}
}
