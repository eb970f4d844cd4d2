/*
 * Makes a new random GUID as 26 base32 characters through ByteConverter.
 */
using System;
using Common;

namespace Seldevel.Utils
{
    public static class GuidExtensions
    {
        public static string NewBase32Guid()
        {
            return ByteConverter.ToBase32(Guid.NewGuid().ToByteArray());
        }
    }
}
