using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with default Unity callbacks.
/// </summary>
public class GameSlotNode : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
