/*
 * Converts bytes to and from base32 text drawn from RandomIdGenerator.Characters, five bits per
 * character, highest bits first.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public static class ByteConverter
    {
        // Five bits a character, in the alphabet of RandomIdGenerator; a GUID's 16 bytes are 26 characters.
        public static string ToBase32(byte[] bytes)
        {
            // Rounds up: 16 bytes are 128 bits, and (128 + 4) / 5 = 26 characters, the last
            // holding 3 bits padded with two zeros.
            var chars = new char[(bytes.Length * 8 + 4) / 5];
            int buffer = 0, bits = 0, index = 0;
            foreach (var b in bytes)
            {
                // Shifting left drops high bits that were already written out; only the low bits,
                // at most 12 of them, are still read.
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    bits -= 5;
                    chars[index++] = RandomIdGenerator.Characters[(buffer >> bits) & 31];
                }
            }
            if (bits > 0)
                chars[index] = RandomIdGenerator.Characters[(buffer << (5 - bits)) & 31];
            return new string(chars);
        }

        public static byte[] FromBase32(string str)
        {
            var bytes = new List<byte>(str.Length * 5 / 8);
            int buffer = 0, bits = 0;
            foreach (var c in str)
            {
                int value = Array.IndexOf(RandomIdGenerator.Characters, c);
                if (value < 0)
                    throw new FormatException("'" + c + "' is not a base32 character");
                buffer = (buffer << 5) | value;
                bits += 5;
                // Leftover bits that do not fill a byte are dropped, which discards the padding
                // ToBase32 adds: 26 characters give 130 bits, that is 16 bytes.
                if (bits >= 8)
                {
                    bits -= 8;
                    bytes.Add((byte)(buffer >> bits));
                }
            }
            return bytes.ToArray();
        }
    }
}
