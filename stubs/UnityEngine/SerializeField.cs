// Stand-in for Unity's SerializeField attribute.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}
}
