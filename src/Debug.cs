/*
 * Mirrors the UnityEngine.Debug calls the project uses and forwards each one only when isValid
 * allows it. Types in the global namespace win over the UnityEngine import, so unqualified Debug
 * calls in this code land here.
 */
using System;
using UnityEngine;

public static class Debug
{
	private static bool isValid(){
		return isDebugBuild;
	}

	/// <summary>
	/// Fixed at false, so every wrapper below returns before reaching UnityEngine.Debug, and
	/// logging and line drawing stay silent.
	/// </summary>
	public static bool isDebugBuild
	{
		get {
			return false;
		}
	}
	
	public static void Break() {
		if(!isValid()){
			return;
		}
		// Fully qualified to reach Unity's Debug; an unqualified Break would call this method
		// again.
		UnityEngine.Debug.Break();
	}

	public static void Log(object message, UnityEngine.Object context) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.Log(message, context);
	}
	
	public static void Log(object message) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.Log(message);
	}
	
	public static void LogError(object message, UnityEngine.Object context) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.LogError(message, context);
	}
	
	public static void LogError(object message) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.LogError(message);
	}
	
	public static void LogWarning(object message, UnityEngine.Object context) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.LogWarning(message, context);
	}
	
	public static void LogWarning(object message) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.LogWarning(message);
	}
	
	public static void LogException(Exception exception) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.LogException(exception);
	}
	
	public static void DrawLine(Vector3 start, Vector3 end) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.DrawLine(start, end);
	}
	
	public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		if(!isValid()){
			return;
		}
		UnityEngine.Debug.DrawLine(start, end, color);
	}
}
