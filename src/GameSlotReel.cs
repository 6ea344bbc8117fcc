/*
 * Declares public StartReel and UpdateReel methods whose bodies are empty.
 */
using UnityEngine;

public class GameSlotReel : MonoBehaviour {

	public void StartReel () {
	
	}
	
	public void UpdateReel () {
	
	}
}
