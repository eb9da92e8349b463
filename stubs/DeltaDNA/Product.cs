// Stand-in for DeltaDNA's generic Product<T> base (the game's DeltaDNA/Product.iOS.cs derives the non-generic Product from it).
namespace DeltaDNA
{
    public class Product<T> where T : Product<T>
    {
    }
}
