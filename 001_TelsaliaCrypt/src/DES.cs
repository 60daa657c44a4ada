/*
 * Encrypts and decrypts byte arrays with DES by writing through a CryptoStream into a
 * MemoryStream. A zero index selects the fixed key; any other index selects the key that SetKey
 * can replace. Both directions share one provider and one IV. Any exception returns null instead
 * of being thrown, such as a key or IV that does not encode to 8 UTF-8 bytes, or a wrong key on
 * decrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Telsalia.Crypt
{
    class DES
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] StaticKey = Encoding.UTF8.GetBytes("KEY_HERE");
        byte[] Key = Encoding.UTF8.GetBytes("KEY_HERE");
        byte[] IV = Encoding.UTF8.GetBytes("20160907");

        internal void SetKey(string key)
        {
            Key = Encoding.UTF8.GetBytes(key);
        }

        internal void SetIV(string iv )
        {
            IV = Encoding.UTF8.GetBytes(iv);
        }

        internal byte[] Encrypt(byte index, byte[] data)
        {
            byte[] k = StaticKey;
            if (index > 0)
            {
                k = Key;
            }
            byte[] outBytes = null;

            using (var memStream = new MemoryStream())
            {
                try
                {
                    // With the provider's default PKCS7 padding, the output grows to the next
                    // multiple of 8 bytes: 5 input bytes give 8, and 8 give 16.
                    using (var cStream = new CryptoStream(memStream, des.CreateEncryptor(k, IV), CryptoStreamMode.Write))
                    {
                        cStream.Write(data, 0, data.Length);
                        cStream.FlushFinalBlock();
                    }

                    // ToArray is read after the CryptoStream has closed the MemoryStream, which
                    // ToArray still allows.
                    outBytes = memStream.ToArray();
                }
                catch (Exception)
                {

                    outBytes = null;
                }
            }
            return outBytes;
        }

        internal byte[] Decrypt(byte index, byte[] data)
        {
            byte[] k = StaticKey;
            if (index > 0)
            {
                k = Key;
            }
            byte[] outBytes = null;

            using (var memStream = new MemoryStream())
            {
                try
                {
                    using (var cStream = new CryptoStream(memStream, des.CreateDecryptor(k, IV), CryptoStreamMode.Write))
                    {
                        cStream.Write(data, 0, data.Length);
                        cStream.FlushFinalBlock();
                    }

                    outBytes = memStream.ToArray();
                }
                catch (Exception)
                {
                    outBytes = null;
                }
            }
            return outBytes;
        }


    }
}
