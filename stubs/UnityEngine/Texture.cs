// Stand-in for Unity's Texture: a named image.
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
