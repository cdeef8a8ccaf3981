// Stand-in for Unity's ExecuteInEditMode attribute (editor only).
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
