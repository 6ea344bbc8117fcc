// Stand-in for Unity's TextAsset (engine stand-in): a text read from the data.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string m_text;

		public TextAsset(string text) { m_text = text; }

		public string text { get { return m_text; } }
	}
}
