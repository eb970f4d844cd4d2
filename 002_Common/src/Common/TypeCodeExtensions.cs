/*
 * Maps between runtime types, TypeCode values and BinaryWriter/BinaryReader primitives, so a value
 * can be stored as raw bytes and rebuilt when its TypeCode is known. WriteValue writes no type
 * marker: the caller must store the code itself, for example from GetTypeCodeOf, and pass the same
 * code to ReadValue in the same order. Only the numeric codes, Boolean, Char and String make the
 * round trip; DateTime, DBNull, Empty and Object are refused by both WriteValue and ReadValue.
 */
using System;
using System.IO;

namespace Common
{
    public static class TypeCodeExtensions
    {
        /// <summary>
        /// Type.GetTypeCode reports an enum by its underlying integer type, so an int-based enum
        /// maps to Int32; a null p throws on GetType.
        /// </summary>
        public static TypeCode GetTypeCodeOf(this Object p)
        {
            return Type.GetTypeCode(p.GetType());
        }
        public static TypeCode GetTypeCodeOf(this Type p)
        {
            return Type.GetTypeCode(p);
        }
        /// <summary>
        /// Returns null for Empty and typeof(object) for Object; only DBNull or a number outside
        /// the enum reaches the exception.
        /// </summary>
        public static Type GetTypeFromCode(this TypeCode p)
        {
            switch (p)
            {
                case TypeCode.Boolean:
                    return typeof(bool);
                case TypeCode.Byte:
                    return typeof(byte);
                case TypeCode.Char:
                    return typeof(char);
                case TypeCode.DateTime:
                    return typeof(DateTime);
                case TypeCode.Decimal:
                    return typeof(decimal);
                case TypeCode.Double:
                    return typeof(double);
                case TypeCode.Empty:
                    return null;
                case TypeCode.Int16:
                    return typeof(Int16);
                case TypeCode.Int32:
                    return typeof(Int32);
                case TypeCode.Int64:
                    return typeof(Int64);
                case TypeCode.Object:
                    return typeof(object);
                case TypeCode.SByte:
                    return typeof(sbyte);
                case TypeCode.Single:
                    return typeof(Single);
                case TypeCode.String:
                    return typeof(String);
                case TypeCode.UInt16:
                    return typeof(ushort);
                case TypeCode.UInt32:
                    return typeof(uint);
                case TypeCode.UInt64:
                    return typeof(ulong);
            }
            throw new ArgumentException(@"Could not determine the type for the Typecode " + p.ToString());
        }
        public static void WriteValue(this BinaryWriter b, Object obj)
        {
            // A null obj fails here with NullReferenceException before the switch is reached.
            TypeCode code = obj.GetTypeCodeOf();
            switch (code)
            {
                case TypeCode.Boolean:
                    b.Write((Boolean)obj);
                    break;
                case TypeCode.Byte:
                    b.Write((byte)obj);
                    break;
                case TypeCode.Char:
                    b.Write((char)obj);
                    break;
                case TypeCode.Decimal:
                    b.Write((decimal)obj);
                    break;
                case TypeCode.Double:
                    b.Write((double)obj);
                    break;
                case TypeCode.Int16:
                    b.Write((Int16)obj);
                    break;
                case TypeCode.Int32:
                    // A boxed enum whose underlying type is int can be unboxed as Int32, so enums
                    // are written as their number and read back as plain integers.
                    b.Write((Int32)obj);
                    break;
                case TypeCode.Int64:
                    b.Write((Int64)obj);
                    break;
                case TypeCode.SByte:
                    b.Write((sbyte)obj);
                    break;
                case TypeCode.Single:
                    b.Write((Single)obj);
                    break;
                case TypeCode.String:
                    // BinaryWriter puts the encoded length before the string's bytes, and
                    // ReadString uses it to know where the string ends.
                    b.Write((String)obj);
                    break;
                case TypeCode.UInt16:
                    b.Write((ushort)obj);
                    break;
                case TypeCode.UInt32:
                    b.Write((uint)obj);
                    break;
                case TypeCode.UInt64:
                    b.Write((ulong)obj);
                    break;
                default:
                    throw new ArgumentException(@"Could not determine the typecode for the object type " + obj.GetType()?.ToString());
                //Skip DateTime
            }
        }
        /// <summary>
        /// Each case reads exactly as many bytes as the matching WriteValue case wrote, e.g. 4 for
        /// Int32 and 16 for Decimal, and returns the value boxed; passing a different code than the
        /// one written misaligns every later read from the stream.
        /// </summary>
        public static Object ReadValue(this BinaryReader reader, TypeCode code)
        {
            switch (code)
            {
                case TypeCode.Boolean:
                    return reader.ReadBoolean();
                case TypeCode.Byte:
                    return reader.ReadByte();
                case TypeCode.Char:
                    return reader.ReadChar();
                case TypeCode.Decimal:
                    return reader.ReadDecimal();
                case TypeCode.Double:
                    return reader.ReadDouble();
                case TypeCode.Int16:
                    return reader.ReadInt16();
                case TypeCode.Int32:
                    return reader.ReadInt32();
                case TypeCode.Int64:
                    return reader.ReadInt64();
                case TypeCode.SByte:
                    return reader.ReadSByte();
                case TypeCode.Single:
                    return reader.ReadSingle();
                case TypeCode.String:
                    return reader.ReadString();
                case TypeCode.UInt16:
                    return reader.ReadUInt16();
                case TypeCode.UInt32:
                    return reader.ReadUInt32();
                case TypeCode.UInt64:
                    return reader.ReadUInt64();
                default:
                    throw new ArgumentException(@"Could not determine the typecode for the object type " + code.ToString());
            }
        }

    }
}
