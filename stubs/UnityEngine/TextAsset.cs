// Stand-in for Unity's TextAsset: a text file's bytes and its text.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
			text = new StreamReader(new MemoryStream(bytes)).ReadToEnd();
		}

		public string text { get; }
		public byte[] bytes { get; }
	}
}
