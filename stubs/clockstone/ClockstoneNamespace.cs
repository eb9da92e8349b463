// Stand-in for the `clockstone` namespace of the ClockStone audio toolkit: the game only imports it (Bullet.cs), so it holds no API.
namespace clockstone
{
    public static class ClockstoneNamespace
    {
    }
}
