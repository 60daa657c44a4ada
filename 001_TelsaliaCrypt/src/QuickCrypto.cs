/*
 * Masks single values and arrays by XOR with one key byte fixed at construction. Because XOR
 * undoes itself, each Decrypt overload runs the same steps as its Encrypt counterpart. The bool
 * overloads simply negate, and strings pass through UTF-8 and Base64. Integer overloads change
 * only the low eight bits, while the float, double and string overloads XOR every byte of their
 * encoded form. A key of 0 leaves numbers and arrays unchanged.
 */
using System;
using System.Text;

namespace Telsalia.Crypt
{
    /// <summary>
    /// 快速加解密
    /// </summary>
    public class QuickCrypto
    {
        /// <summary>
        /// Set only by the constructor, so one instance always uses the same mask.
        /// </summary>
        private byte Key = 0;

        /// <summary>
        ///  实例化快速加解密
        /// </summary>
        /// <param name="key">加解密key</param>
        public QuickCrypto(byte key)
        {
            Key = key;
        }

        /// <summary>
        /// 对byte加密
        /// </summary>
        public byte Encrypt(byte d)
        {
            return (byte)(d ^ Key);
        }

        /// <summary>
        /// 对byte数组加密
        /// </summary>
        public byte[] Encrypt(byte[] d)
        {
            // Results go to a new array, so the input is left unchanged; a null array throws.
            byte[] outBytes = new byte[d.Length];
            for (int i = 0; i < d.Length; i++)
            {
                outBytes[i] = (byte)(d[i] ^ Key);
            }
            return outBytes;
        }

        /// <summary>
        /// 对bool加密
        /// </summary>
        public bool Encrypt(bool d)
        {
            // The key plays no part; every call flips the value.
            return !d;
        }

        /// <summary>
        /// 对short加密
        /// </summary>
        public short Encrypt(short d)
        {
            // The byte key widens with zeros, so only the low byte changes and the sign bits
            // survive: with key 0x42, -1 (0xFFFF) becomes 0xFFBD, which is -67.
            return (short)(d ^ Key);
        }

        /// <summary>
        /// 对ushort加密
        /// </summary>
        public ushort Encrypt(ushort d)
        {
            return (ushort)(d ^ Key);
        }

        /// <summary>
        /// 对int加密
        /// </summary>
        public int Encrypt(int d)
        {
            // Only the lowest byte is affected: with key 0x42, 0x1234 becomes 0x1276.
            return d ^ Key;
        }

        /// <summary>
        /// 对uint加密
        /// </summary>
        public uint Encrypt(uint d)
        {
            return d ^ Key;
        }

        /// <summary>
        /// 对long加密
        /// </summary>
        public long Encrypt(long d)
        {
            return d ^ Key;
        }

        /// <summary>
        /// 对ulong加密
        /// </summary>
        public ulong Encrypt(ulong d)
        {
            return d ^ Key;
        }

        /// <summary>
        /// 对float加密
        /// </summary>
        public float Encrypt(float d)
        {
            // Every byte of the IEEE bit pattern is flipped, so the result has no numeric relation
            // to the input and may be NaN or infinity.
            byte[] v = BitConverter.GetBytes(d);
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = (byte)(v[i] ^ Key);
            }

            return BitConverter.ToSingle(v, 0);
        }

        /// <summary>
        /// 对double加密
        /// </summary>
        public double Encrypt(double d)
        {
            // As with float, all 8 bytes of the double are XORed.
            byte[] v = BitConverter.GetBytes(d);
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = (byte)(v[i] ^ Key);
            }

            return BitConverter.ToDouble(v, 0);
        }

        /// <summary>
        /// 对字符串加密
        /// </summary>
        public string Encrypt(string d)
        {
            // The XORed bytes may not be valid UTF-8, so they are returned as Base64 text rather
            // than decoded.
            byte[] v = Encoding.UTF8.GetBytes(d);
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = (byte)(v[i] ^ Key);
            }

            return Convert.ToBase64String(v);
        }

        /// <summary>
        /// 对byte解密
        /// </summary>
        public byte Decrypt(byte d)
        {
            return (byte)(d ^ Key);
        }

        /// <summary>
        /// 对byte数组解密
        /// </summary>
        public byte[] Decrypt(byte[] d)
        {
            byte[] outBytes = new byte[d.Length];
            for (int i = 0; i < d.Length; i++)
            {
                outBytes[i] = (byte)(d[i] ^ Key);
            }
            return outBytes;
        }

        /// <summary>
        /// 对bool解密
        /// </summary>
        public bool Decrypt(bool d)
        {
            // Negating again restores the value passed to Encrypt(bool).
            return !d;
        }


        /// <summary>
        /// 对short解密
        /// </summary>
        public short Decrypt(short d)
        {
            return (short)(d ^ Key);
        }

        /// <summary>
        /// 对ushort解密
        /// </summary>
        public ushort Decrypt(ushort d)
        {
            return (ushort)(d ^ Key);
        }

        /// <summary>
        /// 对int解密
        /// </summary>
        public int Decrypt(int d)
        {
            return d ^ Key;
        }

        /// <summary>
        /// 对uint解密
        /// </summary>
        public uint Decrypt(uint d)
        {
            return d ^ Key;
        }

        /// <summary>
        /// 对long解密
        /// </summary>
        public long Decrypt(long d)
        {
            return d ^ Key;
        }

        /// <summary>
        /// 对ulong解密
        /// </summary>
        public ulong Decrypt(ulong d)
        {
            return d ^ Key;
        }

        /// <summary>
        /// 对float解密
        /// </summary>
        public float Decrypt(float d)
        {
            byte[] v = BitConverter.GetBytes(d);
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = (byte)(v[i] ^ Key);
            }

            return BitConverter.ToSingle(v, 0);
        }

        /// <summary>
        /// 对double解密
        /// </summary>
        public double Decrypt(double d)
        {
            byte[] v = BitConverter.GetBytes(d);
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = (byte)(v[i] ^ Key);
            }

            return BitConverter.ToDouble(v, 0);
        }

        /// <summary>
        /// 对字符串解密
        /// </summary>
        public string Decrypt(string d)
        {
            // The steps run in reverse of Encrypt: Base64 decode, XOR, then UTF-8 decode. Input
            // that is not valid Base64 throws FormatException.
            byte[] v = Convert.FromBase64String(d);
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = (byte)(v[i] ^ Key);
            }

            return Encoding.UTF8.GetString(v);
        }
    }
}
