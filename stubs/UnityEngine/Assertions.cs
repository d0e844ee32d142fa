// Stand-in for the engine (not the engine itself): MatchManager imports this namespace and calls nothing in it.
namespace UnityEngine.Assertions.Must
{
    static class MustExtensions
    {
    }
}
