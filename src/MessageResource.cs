using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dialog texts in Japanese and English, read once from Resources "Parameter/message"
/// (one message a line: id, Japanese, English, separated by tabs). Created on first use, never null.
/// </summary>
public class MessageResource
{
	private static MessageResource m_Instance;
	public static MessageResource Instance
	{
		get {
			if (m_Instance == null) {
				m_Instance = new MessageResource();
			}
			return m_Instance;
		}
	}

	private Dictionary<int, string[]> m_messages;

	public bool isJpanese
	{
		get { return Application.systemLanguage == SystemLanguage.Japanese; }
	}

	/// <summary>
	/// The text for the device language; string.Empty for an unknown id.
	/// </summary>
	public string getMessage(int id)
	{
		if (m_messages == null) {
			m_messages = Load();
		}
		string[] texts;
		if (!m_messages.TryGetValue(id, out texts)) {
			Debug.LogWarning("MessageResource:Non Message [" + id + "]");
			return string.Empty;
		}
		return isJpanese ? texts[0] : texts[1];
	}

	private static Dictionary<int, string[]> Load()
	{
		Dictionary<int, string[]> messages = new Dictionary<int, string[]>();
		TextAsset ta = Resources.Load<TextAsset>("Parameter/message");
		if (ta == null) {
			Debug.LogError("MessageResource:Non Object [Parameter/message]");
			return messages;
		}
		foreach (string line in ta.text.Split('\n')) {
			string[] cols = line.TrimEnd('\r').Split('\t');
			int id;
			if (cols.Length < 3 || !int.TryParse(cols[0], out id)) {
				continue;
			}
			messages[id] = new string[] { cols[1], cols[2] };
		}
		return messages;
	}
}
