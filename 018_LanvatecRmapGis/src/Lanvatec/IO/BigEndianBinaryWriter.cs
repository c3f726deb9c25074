/*
 * A BinaryWriter that writes numbers big-endian. Each override takes BitConverter's bytes for the
 * value, reverses them and writes the array through the byte[] overload, so the output reads back
 * through BigEndianBinaryReader.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

namespace Lanvatec.IO
{
  public class BigEndianBinaryWriter : BinaryWriter
  {
    #region Constructors

    public BigEndianBinaryWriter()
      : base()
    {
    }

    public BigEndianBinaryWriter(Stream output)
      : base(output)
    {
    }

    public BigEndianBinaryWriter(Stream output, Encoding encoding)
      : base(output, encoding)
    {
    }
    #endregion

    #region Implementation of BinaryWriter

    public override void Write(short value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      // For example, 258 gives 02 01 on a little-endian host, which is reversed to 01 02.
      Array.Reverse(bytes, 0, 2);
      // This resolves to Write(byte[]), which this class does not override, so the call does not
      // recurse.
      this.Write(bytes);
    }

    public override void Write(ushort value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      Array.Reverse(bytes, 0, 2);
      this.Write(bytes);
    }

    public override void Write(int value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      Array.Reverse(bytes, 0, 4);
      // For example, 258 gives 02 01 00 00, which is written as 00 00 01 02.
      this.Write(bytes);
    }

    public override void Write(uint value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      Array.Reverse(bytes, 0, 4);
      this.Write(bytes);
    }

    public override void Write(long value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      Array.Reverse(bytes, 0, 8);
      this.Write(bytes);
    }

    public override void Write(ulong value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      Array.Reverse(bytes, 0, 8);
      this.Write(bytes);
    }

    public override void Write(float value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      Array.Reverse(bytes, 0, 4);
      this.Write(bytes);
    }

    public override void Write(double value)
    {
      byte[] bytes = BitConverter.GetBytes(value);
      Array.Reverse(bytes, 0, 8);
      // The whole 8-byte IEEE 754 pattern is reversed, so the sign and exponent byte is written
      // first.
      this.Write(bytes);
    }

    [Obsolete("Not implemented")]
    public override void Write(string value)
    {
      throw new NotImplementedException();
    }

    [Obsolete("Not implemented")]
    public override void Write(decimal value)
    {
      throw new NotImplementedException();
    }
    #endregion

  }
}
