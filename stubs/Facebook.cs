// Stand-in for the Facebook SDK: GameManager.cs imports Facebook.Unity and calls nothing in it, so
// one empty type lets the import resolve.
namespace Facebook.Unity;

public static class StandIn
    {
    }
