/*
 * Converts between JsonObject messages and protobuf bytes using two schema objects, one read by
 * encode and the other by decode. encode walks a message schema's fields and writes each value the
 * message holds after a key varint. It recurses into nested messages through a length-prefixed
 * inner stream. decode reads key varints, matches each tag number to a schema field and fills a
 * new JsonObject, skipping tags the schema lacks. Both pass down a list of enclosing message
 * schemas, innermost first and the top-level schema last, which FindType searches for nested
 * message names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SimpleJson;

namespace PomeloProtobuf
{
    /// <summary>
    /// Protobuf wire format against a JSON schema: each message key maps field entries
    /// "option type name" to their tag, and "message Name" entries to nested messages. Types:
    /// uInt32, int32, sInt32, bool, float, double, string, or a message name. Repeated numbers
    /// are packed.
    /// </summary>
    public class Protobuf
    {
        /// <summary>
        /// Top-level schemas keyed by message name; encode reads only the first and decode only the
        /// second.
        /// </summary>
        private JsonObject m_EncodeProtos;
        private JsonObject m_DecodeProtos;

        public Protobuf(JsonObject encodeProtos, JsonObject decodeProtos)
        {
            m_EncodeProtos = encodeProtos;
            m_DecodeProtos = decodeProtos;
        }

        #region encode
        /// <summary>
        /// Null when the schema has no message of that key.
        /// </summary>
        public byte[] encode(string key, JsonObject msg)
        {
            JsonObject proto = GetMessage(m_EncodeProtos, key);
            if (proto == null)
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            // The top-level schema is the outermost scope, so message names declared at top level
            // resolve from any depth.
            EncodeMessage(stream, proto, new List<JsonObject> { m_EncodeProtos }, msg);
            return stream.ToArray();
        }

        private void EncodeMessage(MemoryStream stream, JsonObject proto, List<JsonObject> outer, IDictionary<string, object> msg)
        {
            // A fresh copy per message with this message in front, so a nested type declared here
            // is found before a same-named one further out and isn't seen by sibling messages.
            List<JsonObject> scopes = new List<JsonObject>(outer);
            scopes.Insert(0, proto);
            // Fields are written in the order the schema object enumerates them. Keys that don't
            // split into exactly three words, such as "message Name" entries, are skipped at the
            // next check, as are fields the message lacks or holds as null.
            foreach (KeyValuePair<string, object> field in proto)
            {
                string[] parts = field.Key.Split(' ');
                object value;
                if (parts.Length != 3 || !msg.TryGetValue(parts[2], out value) || value == null)
                {
                    continue;
                }
                string type = parts[1];
                uint tag = Convert.ToUInt32(field.Value);
                if (parts[0] != "repeated")
                {
                    // The key is the tag shifted left three bits with the wire type in the low
                    // bits: tag 3 of type int32 gives 3 << 3 | 0 = 24.
                    WriteVarint(stream, tag << 3 | WireType(type));
                    EncodeValue(stream, type, value, scopes);
                }
                else if (WireType(type) != 2)
                {
                    MemoryStream packed = new MemoryStream();
                    foreach (object item in (IEnumerable)value)
                    {
                        EncodeValue(packed, type, item, scopes);
                    }
                    WriteVarint(stream, tag << 3 | 2);
                    WriteVarint(stream, (ulong)packed.Length);
                    packed.WriteTo(stream);
                }
                else
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteVarint(stream, tag << 3 | 2);
                        EncodeValue(stream, type, item, scopes);
                    }
                }
            }
        }

        private void EncodeValue(MemoryStream stream, string type, object value, List<JsonObject> scopes)
        {
            switch (type)
            {
                case "uInt32":
                case "int32":
                    // The long is cast to uint, keeping its low 32 bits, so -1 becomes 0xFFFFFFFF
                    // and is written as five bytes: FF FF FF FF 0F.
                    WriteVarint(stream, (uint)Convert.ToInt64(value));
                    break;
                case "bool":
                    WriteVarint(stream, Convert.ToBoolean(value) ? 1u : 0u);
                    break;
                case "sInt32":
                    int n = Convert.ToInt32(value);
                    // Zigzag: the arithmetic shift n >> 31 is 0 or -1, so 1 gives 2, -1 gives (-2)
                    // ^ (-1) = 1, and -2 gives 3.
                    WriteVarint(stream, (uint)((n << 1) ^ (n >> 31)));
                    break;
                case "float":
                    stream.Write(BitConverter.GetBytes(Convert.ToSingle(value)), 0, 4);
                    break;
                case "double":
                    stream.Write(BitConverter.GetBytes(Convert.ToDouble(value)), 0, 8);
                    break;
                case "string":
                    byte[] bytes = Encoding.UTF8.GetBytes(value.ToString());
                    WriteVarint(stream, (ulong)bytes.Length);
                    stream.Write(bytes, 0, bytes.Length);
                    break;
                default:
                    // A nested message is encoded into its own stream first because its byte
                    // length must be written before it. The value must be a string-keyed
                    // dictionary or the cast throws.
                    MemoryStream inner = new MemoryStream();
                    EncodeMessage(inner, FindType(scopes, type), scopes, (IDictionary<string, object>)value);
                    WriteVarint(stream, (ulong)inner.Length);
                    inner.WriteTo(stream);
                    break;
            }
        }

        /// <summary>
        /// Seven bits per byte, lowest first, with the high bit set while more bytes follow. 300
        /// gives AC 02, and 0 still writes one byte because the loop body runs once.
        /// </summary>
        private static void WriteVarint(MemoryStream stream, ulong value)
        {
            do
            {
                byte b = (byte)(value & 0x7f);
                value >>= 7;
                stream.WriteByte(value != 0 ? (byte)(b | 0x80) : b);
            } while (value != 0);
        }
        #endregion

        #region decode
        /// <summary>
        /// Whole numbers come back as long, float and double as double, repeated fields as lists.
        /// </summary>
        public JsonObject decode(string key, byte[] msg)
        {
            JsonObject proto = GetMessage(m_DecodeProtos, key);
            if (proto == null)
            {
                return null;
            }
            return DecodeMessage(proto, new List<JsonObject> { m_DecodeProtos }, msg, 0, msg.Length);
        }

        private JsonObject DecodeMessage(JsonObject proto, List<JsonObject> outer, byte[] bytes, int offset, int end)
        {
            List<JsonObject> scopes = new List<JsonObject>(outer);
            scopes.Insert(0, proto);
            // Maps each tag number to its "option type name" parts; two schema entries with the
            // same tag leave the later one.
            Dictionary<uint, string[]> tags = new Dictionary<uint, string[]>();
            foreach (KeyValuePair<string, object> field in proto)
            {
                string[] parts = field.Key.Split(' ');
                if (parts.Length == 3)
                {
                    tags[Convert.ToUInt32(field.Value)] = parts;
                }
            }

            JsonObject result = new JsonObject();
            while (offset < end)
            {
                // The low three bits of the key are the wire type and the rest the tag number:
                // 0x22 is wire type 2, tag 4.
                uint key = ReadVarint(bytes, ref offset);
                uint wire = key & 7;
                string[] parts;
                if (!tags.TryGetValue(key >> 3, out parts))
                {
                    // Unknown tags are stepped over by their wire type so the fields after them
                    // still decode.
                    offset = Skip(bytes, offset, wire);
                    continue;
                }
                string type = parts[1];
                if (parts[0] != "repeated")
                {
                    // A non-repeated field seen twice keeps its later value.
                    result[parts[2]] = DecodeValue(type, bytes, ref offset, scopes);
                    continue;
                }
                object list;
                // The list is created on the first element, so a repeated field absent from the
                // bytes is absent from the result.
                if (!result.TryGetValue(parts[2], out list))
                {
                    list = new List<object>();
                    result[parts[2]] = list;
                }
                // A number or bool arriving with wire type 2 is packed: its length is read, then
                // values until that end. Otherwise a single element is read, so unpacked repeated
                // numbers are accepted too.
                if (wire == 2 && WireType(type) != 2)
                {
                    int packedEnd = (int)ReadVarint(bytes, ref offset) + offset;
                    while (offset < packedEnd)
                    {
                        ((List<object>)list).Add(DecodeValue(type, bytes, ref offset, scopes));
                    }
                }
                else
                {
                    ((List<object>)list).Add(DecodeValue(type, bytes, ref offset, scopes));
                }
            }
            return result;
        }

        private object DecodeValue(string type, byte[] bytes, ref int offset, List<JsonObject> scopes)
        {
            switch (type)
            {
                case "uInt32":
                    return (long)ReadVarint(bytes, ref offset);
                case "int32":
                    // Casting to int reinterprets the 32 bits, so 0xFFFFFFFF comes back as -1.
                    return (long)(int)ReadVarint(bytes, ref offset);
                case "bool":
                    return ReadVarint(bytes, ref offset) != 0;
                case "sInt32":
                    // The varint is read once to find how many bytes it spans, and those bytes are
                    // copied out for Decoder.decodeSInt32.
                    int start = offset;
                    ReadVarint(bytes, ref offset);
                    byte[] varint = new byte[offset - start];
                    Array.Copy(bytes, start, varint, 0, varint.Length);
                    return (long)Decoder.decodeSInt32(varint);
                case "float":
                    // The offset is advanced first, and the value is read from the four bytes just
                    // passed.
                    offset += 4;
                    return (double)BitConverter.ToSingle(bytes, offset - 4);
                case "double":
                    offset += 8;
                    return BitConverter.ToDouble(bytes, offset - 8);
            }
            // Strings and messages are length-prefixed; a nested message is decoded over exactly
            // its own byte range with the current scopes.
            int length = (int)ReadVarint(bytes, ref offset);
            offset += length;
            if (type == "string")
            {
                return Encoding.UTF8.GetString(bytes, offset - length, length);
            }
            return DecodeMessage(FindType(scopes, type), scopes, bytes, offset - length, offset);
        }

        private static uint ReadVarint(byte[] bytes, ref int offset)
        {
            int length;
            // Decoder reports the bytes consumed through length, which moves the caller's offset
            // past the varint.
            uint value = Decoder.decodeUInt32(offset, bytes, out length);
            offset += length;
            return value;
        }

        private static int Skip(byte[] bytes, int offset, uint wire)
        {
            switch (wire)
            {
                case 0:
                    ReadVarint(bytes, ref offset);
                    return offset;
                case 1:
                    return offset + 8;
                case 5:
                    return offset + 4;
            }
            int length = (int)ReadVarint(bytes, ref offset);
            return offset + length;
        }
        #endregion

        private static uint WireType(string type)
        {
            switch (type)
            {
                case "uInt32":
                case "int32":
                case "sInt32":
                case "bool":
                    return 0;
                case "double":
                    return 1;
                case "float":
                    return 5;
            }
            // Strings and message names, like any type not listed, are length-delimited.
            return 2;
        }

        private static JsonObject GetMessage(JsonObject protos, string key)
        {
            object proto;
            // A null key, a missing key or an entry that isn't an object all give null.
            if (key != null && protos.TryGetValue(key, out proto))
            {
                return proto as JsonObject;
            }
            return null;
        }

        /// <summary>
        /// A message type is looked up in the message using it, then outwards to the top level.
        /// </summary>
        private static JsonObject FindType(List<JsonObject> scopes, string type)
        {
            for (int i = 0; i < scopes.Count; i++)
            {
                // At each scope the code looks for a "message Type" entry. Only at the outermost,
                // top-level scope does it also accept the bare Type key: with scopes [Inner,
                // Outer, top], "message Item" is tried in each in turn, then "Item" in top.
                JsonObject found = GetMessage(scopes[i], "message " + type) ?? (i == scopes.Count - 1 ? GetMessage(scopes[i], type) : null);
                if (found != null)
                {
                    return found;
                }
            }
            // No scope declares the type, so the message can't be encoded or decoded.
            throw new InvalidDataException("Unknown proto message type: " + type);
        }
    }
}
