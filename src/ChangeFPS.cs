using UnityEngine;

public class ChangeFPS : MonoBehaviour 
{
    void Awake()
    {
        // Set in Awake so the frame rate cap applies before any Start runs.
        Application.targetFrameRate = 60;
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
