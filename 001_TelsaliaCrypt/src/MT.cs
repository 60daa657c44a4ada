/*
 * Substitutes each byte with the table entry at that byte's value.
 */
using System.Collections.Generic;

namespace Telsalia.Crypt
{
    class MT
    {
        List<byte> Key = null;

        internal void SetKey(List<byte> table)
        {
            Key = table;
        }

        internal byte[] Encrypt(byte[] data)
        {
            int length = data.Length;

            byte[] outBytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                // The table needs 256 entries to cover every byte value; a shorter one throws on
                // larger bytes.
                outBytes[i] = Key[data[i]];
            }
            return outBytes;
        }

        internal byte[] Decrypt(byte[] data)
        {
            // Unlike Encrypt, this rewrites and returns the caller's array.
            for (int i = 0, length = data.Length; i < length; i++)
            {
                data[i] = Key[data[i]];
            }
            return data;
        }
    }
}
