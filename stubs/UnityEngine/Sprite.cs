// Stand-in for UnityEngine.Sprite: the art is not here, so a sprite is a blank placeholder with a name.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}
}
