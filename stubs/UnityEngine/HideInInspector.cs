// Stand-in for Unity's HideInInspector attribute (editor only).
using System;

namespace UnityEngine
{
	public sealed class HideInInspector : Attribute
	{
	}
}
