/*
 * Converts GUID strings to and from a Base32 text form through ByteConverter, with Decode and
 * Encode kept as alias names.
 */
using System;

namespace Common
{
    public static class GuidCodec
    {
        public static string DecodeToGuid(string str)
        {
            var arr = ByteConverter.FromBase32(str);
            // Input that does not yield exactly 16 bytes returns the text "Wrong" instead of
            // throwing, so callers must check for it.
            return arr.Length!=16 ? "Wrong" : new Guid(arr).ToString();
        }

        public static string EncodeGuid(string guid)
        {
            try
            {
                return ByteConverter.ToBase32(Guid.Parse(guid).ToByteArray());
            }
            catch (Exception ex)
            {
                // Any parse failure, including null or malformed text, is rethrown with the input
                // in the message and the original as inner exception.
                throw new Exception(guid + " was an invalid GUID", ex);
            }
        }
        //Backwards Compat
        public static string Decode(string str)
        {
            return DecodeToGuid(str);
        }
        public static string Encode(string guid)
        {
            return EncodeGuid(guid);
        }
    }
}
