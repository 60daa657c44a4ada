/*
 * Applies an RC4-style stream cipher. The key string is UTF-8 encoded and turned into Base64, and
 * those bytes seed a 256-entry permutation. Each call works on a clone of that permutation, so
 * every call restarts the keystream, and decryption is the same operation as encryption.
 */
using System;
using System.Text;

namespace Telsalia.Crypt
{
    class RC4
    {
        byte[] Key = GetKey(Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes("RC4_KEY_HERE"))));

        internal void SetKey(string key)
        {
            Key = GetKey(Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(key))));
        }

        internal byte[] Encrypt(byte[] data)
        {

            byte[] byteBuff = new byte[data.Length];
            int x = 0;
            int y = 0;

            byte[] key = Key.Clone() as byte[];

            int keyLen = key.Length;

            for (int i = 0; i < data.Length; i++)
            {
                // keyLen is always 256, so these are byte-wide wraps.
                x = (x + 1) % keyLen;
                y = (y + key[x]) % keyLen;


                byte tmp = key[x];
                key[x] = key[y];
                key[y] = tmp;

                byte b = data[i];
                byte k = key[(key[x] + key[y]) % keyLen];

                byteBuff[i] = (byte)(b ^ k);
            }
            return byteBuff;
        }

        internal byte[] Decrypt(byte[] data)
        {
            return Encrypt(data);
        }

        private static byte[] GetKey(byte[] pass)
        {
            int pSize = 256;
            byte[] key = new byte[pSize];
            for (int i = 0; i < pSize; i++)
            {
                key[i] = (byte)i;
            }
            int index2 = 0;
            for (int i = 0; i < pSize; i++)
            {
                // An empty key string encodes to no bytes, so this modulo by zero throws
                // DivideByZeroException.
                index2 = (index2 + key[i] + pass[i % pass.Length]) % pSize;
                byte tmp = key[i];
                key[i] = key[index2];
                key[index2] = tmp;
            }
            return key;
        }
    }
}
