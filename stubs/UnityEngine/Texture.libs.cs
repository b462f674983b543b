// Stand-in for UnityEngine.Texture (declared here for NGUI's UITexture until the Unity stand-in has it).
namespace UnityEngine
{
	public partial class Texture : Object
	{
	}
}
