/*
 * Checks Crypto's per-type encryption and QuickCrypto on one four-byte array. Types 0, 1, 2 and 4
 * are checked by exact outputs, types 3 and 5 by round trip and key dependence, and an unknown
 * type by a null result. Each test builds its own Crypto, so keys set with SetKey in one test
 * never reach another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telsalia.Crypt;
using Xunit;

public class CryptoTests
{
    static readonly byte[] Data = { 1, 2, 3, 200 };

    [Fact]
    public void NoneAndBuiltInXor()
    {
        var crypto = new Crypto();
        // Type 0 hands back the very same array, not a copy.
        Assert.Same(Data, crypto.Encrypt(0, 1, Data));
        // Index 1 of type 1 XORs each byte with 0x42: 1^0x42=0x43, 2^0x42=0x40, 3^0x42=0x41.
        Assert.Equal(new byte[] { 0x43, 0x40, 0x41, 200 ^ 0x42 }, crypto.Encrypt(1, 1, Data));
        Assert.Equal(Data, crypto.Decrypt(1, 1, crypto.Encrypt(1, 1, Data)));
    }

    [Fact]
    public void XorKeyTablePicksKeyByIndex()
    {
        var crypto = new Crypto();
        crypto.SetKey(2, new List<byte> { 0x10, 0x20 });
        // With the table set, index 0 still gives the same bytes as built-in type 1, while index 2
        // XORs with 0x20, the table's second entry.
        Assert.Equal(crypto.Encrypt(1, 0, Data), crypto.Encrypt(2, 0, Data));
        Assert.Equal(Data.Select(b => (byte)(b ^ 0x20)), crypto.Encrypt(2, 2, Data));
        Assert.Equal(Data, crypto.Decrypt(2, 1, crypto.Encrypt(2, 1, Data)));
    }

    [Fact]
    public void Rc4RoundTripsAndDependsOnKey()
    {
        var crypto = new Crypto();
        var other = new Crypto();
        other.SetKey(3, "another key");
        byte[] cipher = crypto.Encrypt(3, 0, Data);
        Assert.NotEqual(Data, cipher);
        // A fresh Crypto encrypts under type 3 without SetKey, and a different key gives a
        // different cipher.
        Assert.NotEqual(cipher, other.Encrypt(3, 0, Data));
        Assert.Equal(Data, crypto.Decrypt(3, 0, cipher));
    }

    [Fact]
    public void MtMapsEachByteThroughTheTableSetUnderType4()
    {
        var crypto = new Crypto();
        crypto.SetKey(4, Enumerable.Range(0, 256).Select(i => (byte)(255 - i)).ToList());
        // Each byte b becomes table[b] = 255 - b, so 200 maps to 55.
        Assert.Equal(new byte[] { 254, 253, 252, 55 }, crypto.Encrypt(4, 0, Data));
        Assert.Equal(Data, crypto.Decrypt(4, 0, new byte[] { 254, 253, 252, 55 }));
    }

    [Fact]
    public void DesUsesTheKeySetUnderType5ForIndex1()
    {
        var crypto = new Crypto();
        crypto.SetKey(5, "8charkey");
        byte[] cipher = crypto.Encrypt(5, 1, Data);
        Assert.NotEqual(crypto.Encrypt(5, 0, Data), cipher);
        Assert.Equal(Data, crypto.Decrypt(5, 1, cipher));
        // Four raw bytes are not valid DES output, and Decrypt yields null instead of throwing.
        Assert.Null(crypto.Decrypt(5, 1, Data));
    }

    [Fact]
    public void UnknownTypeGivesNull()
    {
        Assert.Null(new Crypto().Encrypt(9, 0, Data));
        Assert.Null(new Crypto().Decrypt(9, 0, Data));
    }

    [Fact]
    public void QuickCryptoChangesAndRestoresEveryKind()
    {
        var q = new QuickCrypto(0x5A);
        void Check<T>(T value, Func<T, T> encrypt, Func<T, T> decrypt)
        {
            T cipher = encrypt(value);
            Assert.NotEqual(value, cipher);
            Assert.Equal(value, decrypt(cipher));
        }
        Check<byte>(7, q.Encrypt, q.Decrypt);
        Check(Data, q.Encrypt, q.Decrypt);
        Check(true, q.Encrypt, q.Decrypt);
        Check<short>(-7, q.Encrypt, q.Decrypt);
        Check<ushort>(7, q.Encrypt, q.Decrypt);
        Check(-7, q.Encrypt, q.Decrypt);
        Check(7u, q.Encrypt, q.Decrypt);
        Check(-7L, q.Encrypt, q.Decrypt);
        Check(7UL, q.Encrypt, q.Decrypt);
        Check(1.5f, q.Encrypt, q.Decrypt);
        Check(2.5, q.Encrypt, q.Decrypt);
        Check("text", q.Encrypt, q.Decrypt);
        // ';' is byte 0x3B, and 0x3B ^ 0x5A = 0x61 is the single Base64-encoded byte.
        Assert.Equal(new byte[] { 0x3B ^ 0x5A }, Convert.FromBase64String(q.Encrypt(";")));
    }
}
