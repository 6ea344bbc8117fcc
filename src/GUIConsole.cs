/*
 * Extension helpers for the console's log filters. One maps a Unity LogType to a
 * GUIConsole.LogFilter, and the other picks a text colour for a filter.
 */
using System;
using UnityEngine;

internal static class LogTypeExtension {
	internal static GUIConsole.LogFilter GetFilter(this LogType self) {
		switch(self) {
		case LogType.Log:
			return GUIConsole.LogFilter.Log;
		case LogType.Warning:
			return GUIConsole.LogFilter.Warning;
		case LogType.Error:
			return GUIConsole.LogFilter.Error;
		// Exceptions and asserts are grouped under the Error filter. Unknown types map to All.
		case LogType.Exception:
			return GUIConsole.LogFilter.Error;
		case LogType.Assert:
			return GUIConsole.LogFilter.Error;
		default:
			return GUIConsole.LogFilter.All;
		}
	}
}

internal static class LogFilterExtension {
	internal static Color GetContentColor(this GUIConsole.LogFilter self) {
		switch(self) {
		case GUIConsole.LogFilter.Log:
			return Color.white;
		case GUIConsole.LogFilter.Warning:
			return Color.yellow;
		case GUIConsole.LogFilter.Error:
			return Color.red;
		// All, and any other filter, is shown in white.
		default:
			return Color.white;
		}
	}
}
