// Stand-in for Boo.Lang: the namespace that the UnityScript-era scripts import; Boo's own list
// is its growable object list (see README, stubs/Boo).
namespace Boo.Lang
{
	public class List : System.Collections.ArrayList
	{
	}
}
