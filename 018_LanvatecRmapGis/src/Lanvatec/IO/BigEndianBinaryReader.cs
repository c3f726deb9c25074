/*
 * A BinaryReader that reads multi-byte integers and floating-point values as big-endian. Each
 * override reads its exact byte width, rejects a short read, reverses the bytes and converts them
 * with BitConverter. Reversing puts the bytes in the order BitConverter expects on a little-endian
 * host. Single bytes and byte arrays go through the base class unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

namespace Lanvatec.IO
{
  public class BigEndianBinaryReader : BinaryReader
  {
    #region Constructors

    public BigEndianBinaryReader(Stream stream)
      : base(stream)
    {
    }

    public BigEndianBinaryReader(Stream input, Encoding encoding)
      : base(input, encoding)
    {
    }

    #endregion

    #region Implementatin of BinaryReader

    public override short ReadInt16()
    {
      byte[] bytes = ReadBytes(2);
      // ReadBytes reads until it has all the bytes or the stream ends, and a short read ends in
      // EndOfStreamException.
      if (bytes.Length < 2) throw new EndOfStreamException();
      // For example, stream bytes 01 02 reverse to 02 01, which ToInt16 reads as 0x0102 = 258 on a
      // little-endian host.
      Array.Reverse(bytes);
      return BitConverter.ToInt16(bytes, 0);
    }
    public override ushort ReadUInt16()
    {
      byte[] bytes = ReadBytes(2);
      // The same short-read check as ReadInt16; each numeric override below repeats it with its
      // own width.
      if (bytes.Length < 2) throw new EndOfStreamException();
      Array.Reverse(bytes);
      return BitConverter.ToUInt16(bytes, 0);
    }
    public override int ReadInt32()
    {
      byte[] bytes = ReadBytes(4);
      if (bytes.Length < 4) throw new EndOfStreamException();
      // For example, 00 00 01 02 becomes 02 01 00 00 and decodes to 258.
      Array.Reverse(bytes);
      return BitConverter.ToInt32(bytes, 0);
    }
    public override uint ReadUInt32()
    {
      byte[] bytes = ReadBytes(4);
      if (bytes.Length < 4) throw new EndOfStreamException();
      Array.Reverse(bytes);
      return BitConverter.ToUInt32(bytes, 0);
    }
    public override long ReadInt64()
    {
      byte[] bytes = ReadBytes(8);
      if (bytes.Length < 8) throw new EndOfStreamException();
      Array.Reverse(bytes);
      return BitConverter.ToInt64(bytes, 0);
    }
    public override ulong ReadUInt64()
    {
      byte[] bytes = ReadBytes(8);
      if (bytes.Length < 8) throw new EndOfStreamException();
      Array.Reverse(bytes);
      return BitConverter.ToUInt64(bytes, 0);
    }

    public override float ReadSingle()
    {
      byte[] bytes = ReadBytes(4);
      if (bytes.Length < 4) throw new EndOfStreamException();
      // The whole 4-byte IEEE 754 pattern is reversed, so the sign and high exponent bits come
      // from the first byte in the stream.
      Array.Reverse(bytes);
      return BitConverter.ToSingle(bytes, 0);
    }

    public override double ReadDouble()
    {
      byte[] bytes = ReadBytes(8);
      if (bytes.Length < 8) throw new EndOfStreamException();
      Array.Reverse(bytes);
      return BitConverter.ToDouble(bytes, 0);
    }

    [Obsolete("Not implemented")]
    public override string ReadString()
    {
      throw new NotImplementedException();
    }

    [Obsolete("Not implemented")]
    public override decimal ReadDecimal()
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
