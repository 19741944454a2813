// Stand-in for Unity's engine: TextAsset (a text file loaded from Resources).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string m_Text;

		public string text
		{
			get { return m_Text; }
		}
	}
}
