// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// This is NOT the real Photon wire protocol: it is this stand-in's own, shared by the client
// (PhotonPeer) and the server side (PhotonServerConnection), so that a server stand-in can speak it.
//
// Framing (over one TCP connection, both directions):
//   frame   = int32 length (little-endian, counts kind + body) | byte kind | body
//   kind    = 1 operation request   body: byte opCode | byte flags (bit 0: encrypt asked) | params
//             2 operation response  body: byte opCode | int16 returnCode | value debugMessage | params
//             3 event               body: byte code | params
//             4 encryption request  body: empty (client -> server)
//             5 encryption response body: byte 1 = accepted, 0 = refused (server -> client)
//   params  = int32 count | count x (byte key | value)
//
// Values (all numbers little-endian): one tag byte, then the data.
//   '0' null              'b' byte     'o' bool (1 byte)   'k' int16    'i' int32    'l' int64
//   'f' float32           'd' float64  's' string: int32 byte count | UTF-8 bytes
//   'x' byte[]: int32 count | bytes
//   'A' one-dimension array: element type | int32 count | count x value
//       (element type = one tag letter as above, 'z' for object, 'A' + element type for an array,
//        'c' + code for a registered custom type; so int[] is 'A' 'i', string[] 'A' 's',
//        object[] 'A' 'z', WBAction[] 'A' 'c' 253; it reads back as an array of that same type)
//   'D' Dictionary<byte,object>: params as above
//   'h' System.Collections.Hashtable: int32 count | count x (value key | value value)
//   'c' registered custom type: byte code | int32 length | the bytes its serialise delegate made;
//       read back through the deserialise delegate registered under that code.
// An enum value is written as its underlying integer (so it reads back as byte/short/int/long).
// A custom type must be registered under its exact runtime type (RegisterType); any other type
// throws NotSupportedException when written.

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>Turns a registered custom object into bytes.</summary>
    public delegate byte[] SerializeMethod(object customObject);

    /// <summary>Turns the bytes made by the matching SerializeMethod back into an object.</summary>
    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    /// <summary>Kind byte that follows a frame's length.</summary>
    public enum MessageKind : byte
    {
        OperationRequest = 1,
        OperationResponse = 2,
        Event = 3,
        EncryptionRequest = 4,
        EncryptionResponse = 5,
    }

    /// <summary>The stand-in's wire codec and framing, usable by a client or a server.</summary>
    public static class Protocol
    {
        /// <summary>Frames larger than this are refused as corrupt.</summary>
        public const int MaxFrameLength = 64 * 1024 * 1024;

        private class CustomType
        {
            public Type Type;
            public byte Code;
            public SerializeMethod Serialize;
            public DeserializeMethod Deserialize;
        }

        private static readonly object registryLock = new object();
        private static readonly Dictionary<Type, CustomType> customByType = new Dictionary<Type, CustomType>();
        private static readonly Dictionary<byte, CustomType> customByCode = new Dictionary<byte, CustomType>();

        #region custom types

        /// <summary>
        /// Registers a custom type under a one-byte code. Returns false (and changes nothing) when the
        /// type or the code is already registered to something else; registering the same pair again
        /// is accepted and replaces the delegates.
        /// </summary>
        public static bool TryRegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod deserializeMethod)
        {
            if (customType == null || serializeMethod == null || deserializeMethod == null)
                return false;
            lock (registryLock)
            {
                CustomType existing;
                if (customByType.TryGetValue(customType, out existing) && existing.Code != code)
                    return false;
                if (customByCode.TryGetValue(code, out existing) && existing.Type != customType)
                    return false;
                var entry = new CustomType { Type = customType, Code = code, Serialize = serializeMethod, Deserialize = deserializeMethod };
                customByType[customType] = entry;
                customByCode[code] = entry;
                return true;
            }
        }

        private static CustomType FindCustom(Type type)
        {
            lock (registryLock)
            {
                CustomType entry;
                return customByType.TryGetValue(type, out entry) ? entry : null;
            }
        }

        private static CustomType FindCustom(byte code)
        {
            lock (registryLock)
            {
                CustomType entry;
                return customByCode.TryGetValue(code, out entry) ? entry : null;
            }
        }

        #endregion

        #region framing

        /// <summary>Writes one frame (length, kind, body) and flushes the stream.</summary>
        public static void WriteFrame(Stream stream, MessageKind kind, byte[] body)
        {
            if (body == null)
                body = new byte[0];
            var frame = new byte[4 + 1 + body.Length];
            int length = 1 + body.Length;
            frame[0] = (byte)length;
            frame[1] = (byte)(length >> 8);
            frame[2] = (byte)(length >> 16);
            frame[3] = (byte)(length >> 24);
            frame[4] = (byte)kind;
            Buffer.BlockCopy(body, 0, frame, 5, body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads one frame. Returns false when the stream ends cleanly before a new frame; throws
        /// EndOfStreamException when it ends inside a frame and InvalidDataException for a bad length.
        /// </summary>
        public static bool ReadFrame(Stream stream, out MessageKind kind, out byte[] body)
        {
            kind = 0;
            body = null;
            var header = new byte[5];
            int got = ReadFully(stream, header, 0, 4);
            if (got == 0)
                return false;
            if (got < 4)
                throw new EndOfStreamException("Connection closed inside a frame header.");
            int length = header[0] | (header[1] << 8) | (header[2] << 16) | (header[3] << 24);
            if (length < 1 || length > MaxFrameLength)
                throw new InvalidDataException("Bad frame length " + length + ".");
            if (ReadFully(stream, header, 4, 1) < 1)
                throw new EndOfStreamException("Connection closed inside a frame header.");
            kind = (MessageKind)header[4];
            body = new byte[length - 1];
            if (ReadFully(stream, body, 0, body.Length) < body.Length)
                throw new EndOfStreamException("Connection closed inside a frame body.");
            return true;
        }

        private static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (total < count)
            {
                int n = stream.Read(buffer, offset + total, count - total);
                if (n <= 0)
                    break;
                total += n;
            }
            return total;
        }

        #endregion

        #region messages

        public static byte[] EncodeOperationRequest(OperationRequest request)
        {
            return Encode(w =>
            {
                w.Write(request.OperationCode);
                w.Write((byte)(request.Encrypted ? 1 : 0));
                WriteParameters(w, request.Parameters);
            });
        }

        public static OperationRequest DecodeOperationRequest(byte[] body)
        {
            return Decode(body, r =>
            {
                var request = new OperationRequest();
                request.OperationCode = r.ReadByte();
                request.Encrypted = (r.ReadByte() & 1) != 0;
                request.Parameters = ReadParameters(r);
                return request;
            });
        }

        public static byte[] EncodeOperationResponse(OperationResponse response)
        {
            return Encode(w =>
            {
                w.Write(response.OperationCode);
                w.Write(response.ReturnCode);
                WriteValue(w, response.DebugMessage);
                WriteParameters(w, response.Parameters);
            });
        }

        public static OperationResponse DecodeOperationResponse(byte[] body)
        {
            return Decode(body, r =>
            {
                var response = new OperationResponse();
                response.OperationCode = r.ReadByte();
                response.ReturnCode = r.ReadInt16();
                response.DebugMessage = ReadValue(r) as string;
                response.Parameters = ReadParameters(r);
                return response;
            });
        }

        public static byte[] EncodeEvent(EventData eventData)
        {
            return Encode(w =>
            {
                w.Write(eventData.Code);
                WriteParameters(w, eventData.Parameters);
            });
        }

        public static EventData DecodeEvent(byte[] body)
        {
            return Decode(body, r =>
            {
                var eventData = new EventData();
                eventData.Code = r.ReadByte();
                eventData.Parameters = ReadParameters(r);
                return eventData;
            });
        }

        private static byte[] Encode(Action<BinaryWriter> write)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms, Encoding.UTF8))
            {
                write(w);
                w.Flush();
                return ms.ToArray();
            }
        }

        private static T Decode<T>(byte[] body, Func<BinaryReader, T> read)
        {
            using (var ms = new MemoryStream(body, false))
            using (var r = new BinaryReader(ms, Encoding.UTF8))
            {
                try
                {
                    T result = read(r);
                    if (ms.Position != ms.Length)
                        throw new InvalidDataException((ms.Length - ms.Position) + " bytes left over after a message.");
                    return result;
                }
                catch (EndOfStreamException e)
                {
                    throw new InvalidDataException("Message ends too early.", e);
                }
            }
        }

        #endregion

        #region values

        public static void WriteParameters(BinaryWriter w, Dictionary<byte, object> parameters)
        {
            if (parameters == null)
            {
                w.Write(0);
                return;
            }
            w.Write(parameters.Count);
            foreach (var pair in parameters)
            {
                w.Write(pair.Key);
                WriteValue(w, pair.Value);
            }
        }

        public static Dictionary<byte, object> ReadParameters(BinaryReader r)
        {
            int count = ReadCount(r);
            var parameters = new Dictionary<byte, object>(count);
            for (int i = 0; i < count; i++)
            {
                byte key = r.ReadByte();
                parameters[key] = ReadValue(r);
            }
            return parameters;
        }

        /// <summary>Writes one tagged value; throws NotSupportedException for a type it cannot carry.</summary>
        public static void WriteValue(BinaryWriter w, object value)
        {
            if (value == null)
            {
                w.Write((byte)'0');
                return;
            }

            Type type = value.GetType();
            CustomType custom = FindCustom(type);
            if (custom != null)
            {
                byte[] bytes = custom.Serialize(value) ?? new byte[0];
                w.Write((byte)'c');
                w.Write(custom.Code);
                w.Write(bytes.Length);
                w.Write(bytes);
                return;
            }

            if (type.IsEnum)
            {
                WriteValue(w, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
                return;
            }

            switch (value)
            {
                case byte v: w.Write((byte)'b'); w.Write(v); return;
                case bool v: w.Write((byte)'o'); w.Write((byte)(v ? 1 : 0)); return;
                case short v: w.Write((byte)'k'); w.Write(v); return;
                case int v: w.Write((byte)'i'); w.Write(v); return;
                case long v: w.Write((byte)'l'); w.Write(v); return;
                case float v: w.Write((byte)'f'); w.Write(v); return;
                case double v: w.Write((byte)'d'); w.Write(v); return;
                case string v:
                    {
                        byte[] utf8 = Encoding.UTF8.GetBytes(v);
                        w.Write((byte)'s');
                        w.Write(utf8.Length);
                        w.Write(utf8);
                        return;
                    }
                case byte[] v: w.Write((byte)'x'); w.Write(v.Length); w.Write(v); return;
                case Dictionary<byte, object> v: w.Write((byte)'D'); WriteParameters(w, v); return;
                case Hashtable v:
                    w.Write((byte)'h');
                    w.Write(v.Count);
                    foreach (DictionaryEntry entry in v)
                    {
                        WriteValue(w, entry.Key);
                        WriteValue(w, entry.Value);
                    }
                    return;
            }

            if (type.IsArray)
            {
                var array = (Array)value;
                if (array.Rank != 1)
                    throw new NotSupportedException("Only one-dimension arrays can be sent, not " + type + ".");
                w.Write((byte)'A');
                WriteElementType(w, type.GetElementType());
                w.Write(array.Length);
                foreach (object element in array)
                    WriteValue(w, element);
                return;
            }

            throw new NotSupportedException("Type " + type + " cannot be sent: it is neither a supported value type nor registered with PhotonPeer.RegisterType.");
        }

        /// <summary>Reads one tagged value written by WriteValue.</summary>
        public static object ReadValue(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch ((char)tag)
            {
                case '0': return null;
                case 'b': return r.ReadByte();
                case 'o': return r.ReadByte() != 0;
                case 'k': return r.ReadInt16();
                case 'i': return r.ReadInt32();
                case 'l': return r.ReadInt64();
                case 'f': return r.ReadSingle();
                case 'd': return r.ReadDouble();
                case 's': return Encoding.UTF8.GetString(ReadBytes(r, ReadCount(r)));
                case 'x': return ReadBytes(r, ReadCount(r));
                case 'D': return ReadParameters(r);
                case 'h':
                    {
                        int count = ReadCount(r);
                        var table = new Hashtable(count);
                        for (int i = 0; i < count; i++)
                        {
                            object key = ReadValue(r);
                            if (key == null)
                                throw new InvalidDataException("Hashtable key is null.");
                            table[key] = ReadValue(r);
                        }
                        return table;
                    }
                case 'A':
                    {
                        Type elementType = ReadElementType(r);
                        int count = ReadCount(r);
                        Array array = Array.CreateInstance(elementType, count);
                        for (int i = 0; i < count; i++)
                        {
                            object element = ReadValue(r);
                            try
                            {
                                array.SetValue(element, i);
                            }
                            catch (Exception e) when (e is InvalidCastException || e is ArgumentException)
                            {
                                throw new InvalidDataException("Array element " + i + " (" + (element == null ? "null" : element.GetType().ToString()) + ") does not fit an array of " + elementType + ".", e);
                            }
                        }
                        return array;
                    }
                case 'c':
                    {
                        byte code = r.ReadByte();
                        byte[] bytes = ReadBytes(r, ReadCount(r));
                        CustomType custom = FindCustom(code);
                        if (custom == null)
                            throw new InvalidDataException("Custom type code " + code + " is not registered.");
                        return custom.Deserialize(bytes);
                    }
                default:
                    throw new InvalidDataException("Unknown value tag " + tag + ".");
            }
        }

        private static void WriteElementType(BinaryWriter w, Type type)
        {
            if (type == typeof(object)) { w.Write((byte)'z'); return; }
            CustomType custom = FindCustom(type);
            if (custom != null)
            {
                w.Write((byte)'c');
                w.Write(custom.Code);
                return;
            }
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);
            if (type == typeof(byte)) { w.Write((byte)'b'); return; }
            if (type == typeof(bool)) { w.Write((byte)'o'); return; }
            if (type == typeof(short)) { w.Write((byte)'k'); return; }
            if (type == typeof(int)) { w.Write((byte)'i'); return; }
            if (type == typeof(long)) { w.Write((byte)'l'); return; }
            if (type == typeof(float)) { w.Write((byte)'f'); return; }
            if (type == typeof(double)) { w.Write((byte)'d'); return; }
            if (type == typeof(string)) { w.Write((byte)'s'); return; }
            if (type == typeof(Dictionary<byte, object>)) { w.Write((byte)'D'); return; }
            if (type == typeof(Hashtable)) { w.Write((byte)'h'); return; }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                w.Write((byte)'A');
                WriteElementType(w, type.GetElementType());
                return;
            }
            throw new NotSupportedException("Arrays of " + type + " cannot be sent: the element type is neither a supported value type nor registered with PhotonPeer.RegisterType.");
        }

        private static Type ReadElementType(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch ((char)tag)
            {
                case 'z': return typeof(object);
                case 'b': return typeof(byte);
                case 'o': return typeof(bool);
                case 'k': return typeof(short);
                case 'i': return typeof(int);
                case 'l': return typeof(long);
                case 'f': return typeof(float);
                case 'd': return typeof(double);
                case 's': return typeof(string);
                case 'x': return typeof(byte[]);
                case 'D': return typeof(Dictionary<byte, object>);
                case 'h': return typeof(Hashtable);
                case 'A': return ReadElementType(r).MakeArrayType();
                case 'c':
                    {
                        byte code = r.ReadByte();
                        CustomType custom = FindCustom(code);
                        if (custom == null)
                            throw new InvalidDataException("Custom type code " + code + " is not registered.");
                        return custom.Type;
                    }
                default:
                    throw new InvalidDataException("Unknown array element type tag " + tag + ".");
            }
        }

        private static int ReadCount(BinaryReader r)
        {
            int count = r.ReadInt32();
            if (count < 0 || count > MaxFrameLength)
                throw new InvalidDataException("Bad count " + count + ".");
            return count;
        }

        private static byte[] ReadBytes(BinaryReader r, int count)
        {
            byte[] bytes = r.ReadBytes(count);
            if (bytes.Length < count)
                throw new EndOfStreamException();
            return bytes;
        }

        #endregion

        #region text

        /// <summary>"{key=(type)value, ...}", arrays shown with their length; used by the ToStringFull methods.</summary>
        public static string ParametersToString(IDictionary<byte, object> parameters)
        {
            if (parameters == null)
                return "null";
            var sb = new StringBuilder("{");
            bool first = true;
            foreach (var pair in parameters)
            {
                if (!first)
                    sb.Append(", ");
                first = false;
                sb.Append(pair.Key).Append('=').Append(ValueToString(pair.Value));
            }
            return sb.Append('}').ToString();
        }

        private static string ValueToString(object value)
        {
            if (value == null)
                return "null";
            Type type = value.GetType();
            var array = value as Array;
            if (array != null)
                return "(" + type.GetElementType().Name + "[" + array.Length + "])";
            var dict = value as Dictionary<byte, object>;
            if (dict != null)
                return "(Dictionary)" + ParametersToString(dict);
            return "(" + type.Name + ")" + value;
        }

        #endregion
    }
}
