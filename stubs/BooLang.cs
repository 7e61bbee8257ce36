// Stand-in for the Boo.Lang runtime: the game only names the namespace in a using directive.
namespace Boo.Lang
{
	internal static class Namespace { }
}
