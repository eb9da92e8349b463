/*
 * Closes the generic Product base over itself, giving callers a plain type.
 */
namespace DeltaDNA {
	public class Product : Product<Product> {}
}
