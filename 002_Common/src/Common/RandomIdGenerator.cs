/*
 * Builds 17-character random IDs from a 32-character alphabet using a cryptographic random source.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public static class RandomIdGenerator
    {
        internal static char[] Characters = @"3456789abcdefghijklmnpqrstuvwxyz".ToCharArray();
        static RandomNumberGenerator RandomGenerator = RandomNumberGenerator.Create();
        static int Length = 17;
        //StringBuilder needed for Range, could otherwise be a one-liner
        [Obsolete(@"This is not guaranteed unique. Instead, create a GUID and then do a ToBase32 on it (extension in Seldevel.Common")]
        public static String CreateId()
        {
            StringBuilder charVal = new StringBuilder(Length);
            byte[] buffer = new byte[4];
            for (int i = 0; i < Length; i++)
            {
                RandomGenerator.GetBytes(buffer);
                // Each character uses four fresh random bytes read as a uint; since 2^32 is a
                // multiple of 32, every character is equally likely, giving 5 bits per character
                // and 85 bits per ID.
                charVal.Append(Characters[BitConverter.ToUInt32(buffer, 0) % (uint)Characters.Length]);
            }
            return charVal.ToString();
        }
    }
}
