/*
 * Routes encryption and decryption to one of several cipher helpers picked by a type byte: 0
 * passes data through, 1 and 2 XOR, 3 RC4, 4 byte-table substitution, 5 DES. Each instance owns
 * its helpers, so keys set through SetKey stay with that instance. Call SetKey before using type
 * 4, and type 2 with a non-zero index, because their tables start null; types 3 and 5 start with
 * built-in keys.
 */
using System.Collections.Generic;

namespace Telsalia.Crypt
{
    /// <summary>
    /// 加解密
    /// </summary>
    public class Crypto
    {
        XOR XOR = new XOR();
        RC4 RC4 = new RC4();
        MT MT = new MT();
        DES DES = new DES();

        /// <summary>
        /// 设置加解密的key
        /// </summary>
        public void SetKey(byte type, object key)
        {
            // Types 0 and 1 have no case here, so their keys cannot be set; for types 3 and 5,
            // key.ToString() throws on a null key.
            switch (type)
            {
                case 2:
                    // A key that is not a List<byte> becomes null through the as cast, which
                    // leaves the table unset.
                    XOR.SetKey(key as List<byte>);
                    break;
                case 3:
                    RC4.SetKey(key.ToString());
                    break;
                case 4:
                    MT.SetKey(key as List<byte>);
                    break;
                case 5:
                    DES.SetKey(key.ToString());
                    break;
            }
        }

        /// <summary>
        /// 加密
        /// </summary>
        public byte[] Encrypt(byte type, byte index, byte[] data)
        {
            byte[] outByte = null;
            // Any type outside 0 to 5 leaves outByte null, and null is returned.
            switch (type)
            {
                case 0:
                    // The caller's own array is returned, not a copy.
                    outByte = data;
                    break;
                case 1:
                    outByte = XOR.Encrypt(0, data);
                    break;
                case 2:
                    outByte = XOR.Encrypt(index, data);
                    break;
                case 3:
                    outByte = RC4.Encrypt(data);
                    break;
                case 4:
                    outByte = MT.Encrypt(data);
                    break;
                case 5:
                    outByte = DES.Encrypt(index, data);
                    break;
            }
            return outByte;
        }

        /// <summary>
        /// 解密
        /// </summary>
        public byte[] Decrypt(byte type, byte index, byte[] data)
        {
            byte[] outByte = null;
            switch (type)
            {
                case 0:
                    outByte = data;
                    break;
                case 1:
                    outByte = XOR.Decrypt(0, data);
                    break;
                case 2:
                    outByte = XOR.Decrypt(index, data);
                    break;
                case 3:
                    outByte = RC4.Decrypt(data);
                    break;
                // This path overwrites the input array in place.
                case 4:
                    outByte = MT.Decrypt(data);
                    break;
                case 5:
                    outByte = DES.Decrypt(index, data);
                    break;
            }
            return outByte;
        }
    }
}
