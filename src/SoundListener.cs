/*
 * Resets Unity's global listener volume to full once this component starts.
 */
using UnityEngine;

public class SoundListener : MonoBehaviour
{
	void Start()
	{
		// 全体の音量を1.0にしておく
		AudioListener.volume = 1.0f;
	}
}
