// Stand-in for Unity's AddComponentMenu attribute (editor menu path).
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
