/*
 * Turns text into base64 TEA ciphertext and back, and offers a separate reversible hex scheme that
 * masks each UTF-8 byte. Encrypt pads the text to whole 8-byte blocks and runs each block through
 * 32 rounds with four key words. Decrypt reverses the rounds and strips the padding. Both decoders
 * return their input unchanged when it lacks the expected shape, so callers can pass text that may
 * or may not be encoded.
 */
using System;
using System.Text;

namespace Lanvatec.Owin.Common
{
    /// <summary>
    /// Request/reply body encoding: TEA (128-bit key, PKCS#7 padding, base64 text) and a keyless
    /// "fast" XOR scheme (hex text).
    /// </summary>
    public static class TEAEncryption
    {
        private const uint Delta = 0x9E3779B9;
        private const byte FastMask = 0x5A;

        public static string Encrypt(string message, string key)
        {
            var data = Encoding.UTF8.GetBytes(message);
            // Padding is always 1 to 8 bytes. 13 bytes get three bytes of value 3, and 16 bytes
            // get a whole block of 8s, so Decrypt always has padding to strip.
            var pad = 8 - data.Length % 8;
            var buffer = new byte[data.Length + pad];
            Buffer.BlockCopy(data, 0, buffer, 0, data.Length);
            for (int i = data.Length; i < buffer.Length; i++)
                buffer[i] = (byte)pad;

            var k = KeyWords(key);
            // Each 8-byte block is processed in place on its own, with the same key words.
            for (int i = 0; i < buffer.Length; i += 8)
                EncryptBlock(buffer, i, k);
            return Convert.ToBase64String(buffer);
        }

        /// <summary>Gives the message back unchanged when it is not a TEA text made with this key.</summary>
        public static string Decrypt(string message, string key)
        {
            byte[] buffer;
            try
            {
                buffer = Convert.FromBase64String(message);
            }
            catch (FormatException)
            {
                return message;
            }
            // Base64 that is empty or not made of whole blocks cannot be ciphertext.
            if (buffer.Length == 0 || buffer.Length % 8 != 0)
                return message;

            var k = KeyWords(key);
            for (int i = 0; i < buffer.Length; i += 8)
                DecryptBlock(buffer, i, k);

            // The padding check is what rejects texts not made with this key: a last byte outside
            // 1..8, or any pad byte that differs from it, returns the input. Example: a last byte
            // of 3 requires the final three bytes all to be 3.
            int pad = buffer[buffer.Length - 1];
            if (pad < 1 || pad > 8)
                return message;
            for (int i = buffer.Length - pad; i < buffer.Length; i++)
                if (buffer[i] != pad)
                    return message;
            return Encoding.UTF8.GetString(buffer, 0, buffer.Length - pad);
        }

        public static string fastEncrypt(string message)
        {
            var sb = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(message))
                sb.Append(((byte)(b ^ FastMask)).ToString("x2"));
            return sb.ToString();
        }

        /// <summary>Gives the message back unchanged when it is not a hex text.</summary>
        public static string fastDecrypt(string message)
        {
            // Any even-length hex text is decoded, in upper or lower case, including plain text
            // that merely looks like hex. An empty string gives an empty string.
            if (message.Length % 2 != 0)
                return message;
            foreach (var c in message)
                if (!Uri.IsHexDigit(c))
                    return message;

            var data = new byte[message.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)(Convert.ToByte(message.Substring(i * 2, 2), 16) ^ FastMask);
            return Encoding.UTF8.GetString(data);
        }

        private static uint[] KeyWords(string key)
        {
            // The key is cut or zero-filled to 16 bytes, which are read as four big-endian words.
            // Example: a 5-byte key leaves bytes 5 to 15 zero.
            var bytes = new byte[16];
            var kb = Encoding.UTF8.GetBytes(key);
            Buffer.BlockCopy(kb, 0, bytes, 0, Math.Min(kb.Length, 16));
            var k = new uint[4];
            for (int i = 0; i < 4; i++)
                k[i] = ReadWord(bytes, i * 4);
            return k;
        }

        private static void EncryptBlock(byte[] b, int o, uint[] k)
        {
            uint v0 = ReadWord(b, o), v1 = ReadWord(b, o + 4), sum = 0;
            // sum grows by Delta each round, and uint arithmetic wraps in the default unchecked
            // context.
            for (int i = 0; i < 32; i++)
            {
                sum += Delta;
                v0 += ((v1 << 4) + k[0]) ^ (v1 + sum) ^ ((v1 >> 5) + k[1]);
                v1 += ((v0 << 4) + k[2]) ^ (v0 + sum) ^ ((v0 >> 5) + k[3]);
            }
            WriteWord(b, o, v0);
            WriteWord(b, o + 4, v1);
        }

        private static void DecryptBlock(byte[] b, int o, uint[] k)
        {
            // sum starts at the value that encryption ends with. unchecked is needed because this
            // constant product overflows and would otherwise not compile.
            uint v0 = ReadWord(b, o), v1 = ReadWord(b, o + 4), sum = unchecked(Delta * 32);
            for (int i = 0; i < 32; i++)
            {
                // Rounds are undone in reverse order: v1 before v0, then sum steps back.
                v1 -= ((v0 << 4) + k[2]) ^ (v0 + sum) ^ ((v0 >> 5) + k[3]);
                v0 -= ((v1 << 4) + k[0]) ^ (v1 + sum) ^ ((v1 >> 5) + k[1]);
                sum -= Delta;
            }
            WriteWord(b, o, v0);
            WriteWord(b, o + 4, v1);
        }

        private static uint ReadWord(byte[] b, int o)
        {
            // Big-endian: the bytes 01 02 03 04 read as 0x01020304. WriteWord is the inverse.
            return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]);
        }

        private static void WriteWord(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24);
            b[o + 1] = (byte)(v >> 16);
            b[o + 2] = (byte)(v >> 8);
            b[o + 3] = (byte)v;
        }
    }
}
