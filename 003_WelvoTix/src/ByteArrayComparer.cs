/*
 * Lets byte arrays act as keys in hashed collections by comparing their contents instead of their
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelvoTix
{
    public class ByteArrayComparer : IEqualityComparer<byte[]>
    {
        public bool Equals(byte[] left, byte[] right)
        {
            if (left == null || right == null)
            {
                // Two nulls count as equal; a null and a non-null array never do.
                return left == right;
            }
            return left.SequenceEqual(right);
        }

        public int GetHashCode(byte[] key)
        {
            if (key == null)
                throw new System.ArgumentNullException("key");
            // Byte order does not affect the hash, so {1,2} and {2,1} both hash to 3 and Equals
            // then tells them apart.
            return key.Sum(b => b);
        }
    }
}
