// Stand-in for UnityEngine.Assertions: the namespace that the game's files name in a using and call nothing of. An
// empty internal class declares it (a namespace exists in an assembly only through a type).
namespace UnityEngine.Assertions
{
	internal static class Assert { }
}
