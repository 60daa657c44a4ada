/*
 * XORs every byte with one key byte. Index 0 uses the fixed StaticKey, and any other index picks
 * from the list given to SetKey. Encryption and decryption are identical.
 */
using System.Collections.Generic;

namespace Telsalia.Crypt
{
    class XOR
    {
        private byte StaticKey= 0x42;
        List<byte> Key = null;

        internal void SetKey(List<byte> key)
        {
            Key = key;
        }

        internal byte[] Encrypt(byte index, byte[] data)
        {
            byte k = StaticKey;
            if(index>0)
            {
                // Index n reads entry n-1, so index 3 uses Key[2]. Without SetKey, or with an
                // index past the end of the list, this throws.
                k = Key[index-1];
            }

            int size = data.Length;
            byte[] outBytes = new byte[size];

            for (int i = 0; i < size;i++)
            {
                outBytes[i] = (byte)(data[i] ^ k);
            }
            return outBytes;
        }

        internal byte[] Decrypt(byte index, byte[] data)
        {
            byte k = StaticKey;
            if (index > 0)
            {
                k = Key[index - 1];
            }

            int size = data.Length;
            byte[] outBytes = new byte[size];

            for (int i = 0; i < size; i++)
            {
                outBytes[i] = (byte)(data[i] ^ k);
            }
            return outBytes;
        }
    }
}
