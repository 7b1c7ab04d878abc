namespace ABSciexWiffReader
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Security.Cryptography;
  using System.Text;

  /// <summary>
  /// XORs Unicode text bytes with the MD5 hash of the pad, cycling through the 16 hash bytes.
  /// </summary>
  public class NldKey
  {
    private readonly Encoding encoding = new UnicodeEncoding();
    private readonly byte[] padBytes;
    private int position = -1;

    public NldKey(string pad)
    {
      var cryptService = new MD5CryptoServiceProvider();
      padBytes = cryptService.ComputeHash(encoding.GetBytes(pad));
    }

    public IEnumerable<byte> Obfuscate(string expectedKey)
    {
      // Restarting at -1 makes every call begin at pad byte 0, which is what lets SetKey reverse
      // this output.
      position = -1;
      var bytes = encoding.GetBytes(expectedKey);
      return bytes.Select(b => (byte)(b ^ NextPadByte)).ToList();
    }

    private byte NextPadByte
    {
      get
      {
        // Wraps after the last pad byte, so position 16 goes back to 0.
        if ((++position) >= padBytes.Length)
          position = 0;
        return padBytes[position];
      }
    }

    public string SetKey(int[] key)
    {
      position = -1;
      return encoding.GetString(key.Select(b => (byte)((byte)b ^ NextPadByte)).ToArray());
    }
  }
}
