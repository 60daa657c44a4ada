// Usage: dotnet run --project example -- "<text>" [<upload url>]
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Telsalia.Crypt;

// Types 0 to 5 all run with index 1. Type 0 returns the input unchanged, so its hex is just the
// UTF-8 text.
string text = args.Length > 0 ? args[0] : "hello";

var crypto = new Crypto();
crypto.SetKey(2, new byte[] { 0x11, 0x22 }.ToList());
crypto.SetKey(3, "rc4 key");
// Type 4 maps each byte through this 256-entry table, so byte b becomes 255 - b; for example, 1
// encrypts to 254.
crypto.SetKey(4, Enumerable.Range(0, 256).Select(i => (byte)(255 - i)).ToList());
// The DES key string is eight characters, the DES key length in bytes.
crypto.SetKey(5, "des key!");
for (byte type = 0; type <= 5; type++) {
    byte[] cipher = crypto.Encrypt(type, 1, Encoding.UTF8.GetBytes(text));
    Console.WriteLine($"Crypto type {type}: {Convert.ToHexString(cipher)} -> {Encoding.UTF8.GetString(crypto.Decrypt(type, 1, cipher))}");
}

// Strings come back from QuickCrypto as Base64 text of the bytes XORed with this one-byte key.
var quick = new QuickCrypto(0x5A);
string quickCipher = quick.Encrypt(text);
Console.WriteLine($"QuickCrypto: {quickCipher} -> {quick.Decrypt(quickCipher)}");

Debugger.Log(text);
Debugger.LogWarning(text);
Debugger.LogError(text);
try {
    throw new InvalidOperationException(text);
} catch (Exception e) {
    Debugger.LogException(e);
}
UnityEngine.Debug.Log("engine: " + text);

Thread.Sleep(3500); // the writer thread flushes the queue about every 3 s
Debugger.SaveLog = false;
Console.WriteLine(Debugger.LogPath + ":");
// ReadWrite sharing lets the file be read while another handle may still hold it open for writing.
using (var reader = new StreamReader(new FileStream(Debugger.LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
    Console.Write(reader.ReadToEnd());
}

if (args.Length > 1) {
    Debugger.UpLoad(args[1]);
    Console.WriteLine("uploaded to " + args[1]);
}
