/*
 * Treats two objects as equal only when they are the same instance; hashing uses the object's own
 * GetHashCode, and null hashes to 0.
 */
using System.Collections.Generic;

namespace System
{
    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public override int GetHashCode(object obj)
        {
            if (obj == null) return 0;
            return obj.GetHashCode();
        }
    }
}
