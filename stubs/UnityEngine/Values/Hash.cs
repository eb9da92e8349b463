// Stand-in helper for UnityEngine's value types: hash codes from the float bits, the same in every run.
namespace UnityEngine
{
    internal static class Hash
    {
        public static int Of(float f)
        {
            if (f == 0f)
                return 0;
            return System.BitConverter.SingleToInt32Bits(f);
        }
    }
}
