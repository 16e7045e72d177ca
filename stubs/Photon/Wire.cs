// Stand-in wire format between the PUN client stand-in and the match server stand-in (Photon's own protocol is not available): length-prefixed frames of typed values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace PhotonStub
{
    /// <summary>Operation and message codes of the stand-in protocol. Client to server below 100, server to client from 100.</summary>
    internal static class Op
    {
        public const byte Auth = 1;            // [userId, appId, gameVersion]
        public const byte JoinRandom = 2;      // [expectedProps, expectedMaxPlayers, playerProps]
        public const byte CreateRoom = 3;      // [name, maxPlayers, playerTtl, publishUserId, isOpen, isVisible, customProps, propsForLobby, playerProps]
        public const byte JoinRoom = 4;        // [name, playerProps]
        public const byte ReJoinRoom = 5;      // [name]
        public const byte Leave = 6;           // [becomeInactive]
        public const byte SetPlayerProps = 7;  // [actorNr, props]
        public const byte SetRoomProps = 8;    // [props]
        public const byte SetRoomState = 9;    // [isOpen, isVisible] (null = unchanged)
        public const byte RaiseEvent = 10;     // [code, content, receiverGroup, targetActors, caching]
        public const byte SetMaster = 11;      // [actorNr]
        public const byte Ping = 12;           // [clientTicks]

        public const byte Connected = 101;     // []
        public const byte JoinedRoom = 102;    // [created, name, isOpen, isVisible, maxPlayers, playerTtl, customProps, propsForLobby, myActorNr, masterActorNr, players]
        public const byte OpFailed = 103;      // [opCode, errorCode(short), message]
        public const byte PlayerJoined = 104;  // [player]
        public const byte PlayerLeft = 105;    // [actorNr, isInactive]
        public const byte PlayerProps = 106;   // [actorNr, props]
        public const byte RoomProps = 107;     // [props]
        public const byte RoomState = 108;     // [isOpen, isVisible, maxPlayers]
        public const byte Master = 109;        // [actorNr]
        public const byte Event = 110;         // [code, content, senderActorNr]
        public const byte LeftRoom = 111;      // []
        public const byte Pong = 112;          // [clientTicks]
    }

    /// <summary>Photon's event codes that PUN uses for its own work (instantiate, destroy, serialize).</summary>
    internal static class PunEvent
    {
        public const byte SendSerialize = 201;
        public const byte Instantiation = 202;
        public const byte Destroy = 204;
        public const byte SendSerializeReliable = 206;
    }

    /// <summary>Photon's error codes answered by the server.</summary>
    internal static class ErrorCodes
    {
        public const short GameIdAlreadyExists = 32766;
        public const short GameFull = 32765;
        public const short GameClosed = 32764;
        public const short NoRandomMatchFound = 32760;
        public const short GameDoesNotExist = 32758;
        public const short JoinFailedWithRejoinerNotFound = 32748;
        public const short JoinFailedFoundActiveJoiner = 32746;
    }

    /// <summary>One message: an op code and its arguments.</summary>
    internal sealed class Message
    {
        public byte Code;
        public object[] Args;

        public Message(byte code, params object[] args) { Code = code; Args = args ?? new object[0]; }

        public object this[int i] { get { return i < Args.Length ? Args[i] : null; } }
    }

    /// <summary>Frames (int32 big-endian length + body) and the typed value encoding, keeping the .NET types that Photon keeps.</summary>
    internal static class Wire
    {
        const int MaxFrame = 64 * 1024 * 1024;

        public static void Send(Stream stream, Message msg)
        {
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(ms);
                w.Write(msg.Code);
                WriteValue(w, msg.Args);
                w.Flush();
                body = ms.ToArray();
            }
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24); frame[1] = (byte)(body.Length >> 16); frame[2] = (byte)(body.Length >> 8); frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            lock (stream)
            {
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }
        }

        /// <summary>Reads one message; null when the stream ended.</summary>
        public static Message Receive(Stream stream)
        {
            byte[] head = ReadExactly(stream, 4);
            if (head == null) return null;
            int len = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            if (len <= 0 || len > MaxFrame) throw new IOException("bad frame length " + len);
            byte[] body = ReadExactly(stream, len);
            if (body == null) return null;
            BinaryReader r = new BinaryReader(new MemoryStream(body));
            byte code = r.ReadByte();
            object[] args = (object[])ReadValue(r);
            return new Message(code, args);
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buf = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = stream.Read(buf, got, count - got);
                if (n <= 0) return null;
                got += n;
            }
            return buf;
        }

        // type descriptors
        const byte TNull = 0, TObject = (byte)'*', TByte = (byte)'b', TBool = (byte)'o', TShort = (byte)'k', TInt = (byte)'i',
            TLong = (byte)'l', TFloat = (byte)'f', TDouble = (byte)'d', TString = (byte)'s', TArray = (byte)'y', THashtable = (byte)'h',
            TDict = (byte)'D', TVector3 = (byte)'V', TQuaternion = (byte)'Q', TVector2 = (byte)'W';

        static void WriteType(BinaryWriter w, Type t)
        {
            if (t.IsEnum) t = Enum.GetUnderlyingType(t);
            if (t == typeof(object)) w.Write(TObject);
            else if (t == typeof(byte)) w.Write(TByte);
            else if (t == typeof(bool)) w.Write(TBool);
            else if (t == typeof(short)) w.Write(TShort);
            else if (t == typeof(int)) w.Write(TInt);
            else if (t == typeof(long)) w.Write(TLong);
            else if (t == typeof(float)) w.Write(TFloat);
            else if (t == typeof(double)) w.Write(TDouble);
            else if (t == typeof(string)) w.Write(TString);
            else if (t == typeof(Hashtable)) w.Write(THashtable);
            else if (t == typeof(UnityEngine.Vector3)) w.Write(TVector3);
            else if (t == typeof(UnityEngine.Vector2)) w.Write(TVector2);
            else if (t == typeof(UnityEngine.Quaternion)) w.Write(TQuaternion);
            else if (t.IsArray) { w.Write(TArray); WriteType(w, t.GetElementType()); }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                w.Write(TDict);
                Type[] a = t.GetGenericArguments();
                WriteType(w, a[0]);
                WriteType(w, a[1]);
            }
            else throw new InvalidDataException("Photon cannot serialize type " + t.FullName);
        }

        static Type ReadType(BinaryReader r)
        {
            byte c = r.ReadByte();
            switch (c)
            {
                case TObject: return typeof(object);
                case TByte: return typeof(byte);
                case TBool: return typeof(bool);
                case TShort: return typeof(short);
                case TInt: return typeof(int);
                case TLong: return typeof(long);
                case TFloat: return typeof(float);
                case TDouble: return typeof(double);
                case TString: return typeof(string);
                case THashtable: return typeof(Hashtable);
                case TVector3: return typeof(UnityEngine.Vector3);
                case TVector2: return typeof(UnityEngine.Vector2);
                case TQuaternion: return typeof(UnityEngine.Quaternion);
                case TArray: return ReadType(r).MakeArrayType();
                case TDict: { Type k = ReadType(r); Type v = ReadType(r); return typeof(Dictionary<,>).MakeGenericType(k, v); }
                default: throw new InvalidDataException("unknown type code " + c);
            }
        }

        public static void WriteValue(BinaryWriter w, object value)
        {
            if (value == null) { w.Write(TNull); return; }
            WriteType(w, value.GetType());
            WriteBody(w, value);
        }

        static void WriteBody(BinaryWriter w, object value)
        {
            Type t = value.GetType();
            if (t.IsEnum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(t));
            switch (value)
            {
                case byte b: w.Write(b); return;
                case bool o: w.Write(o); return;
                case short s: w.Write(s); return;
                case int i: w.Write(i); return;
                case long l: w.Write(l); return;
                case float f: w.Write(f); return;
                case double d: w.Write(d); return;
                case string str: w.Write(str); return;
                case UnityEngine.Vector3 v3: w.Write(v3.x); w.Write(v3.y); w.Write(v3.z); return;
                case UnityEngine.Vector2 v2: w.Write(v2.x); w.Write(v2.y); return;
                case UnityEngine.Quaternion q: w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); return;
            }
            if (value is Array arr)
            {
                Type et = t.GetElementType();
                w.Write(arr.Length);
                foreach (object item in arr) WriteElement(w, et, item);
                return;
            }
            if (value is IDictionary dict)
            {
                Type kt = typeof(object), vt = typeof(object);
                if (t.IsGenericType && !(value is Hashtable)) { Type[] a = t.GetGenericArguments(); kt = a[0]; vt = a[1]; }
                w.Write(dict.Count);
                foreach (DictionaryEntry e in dict) { WriteElement(w, kt, e.Key); WriteElement(w, vt, e.Value); }
                return;
            }
            throw new InvalidDataException("Photon cannot serialize type " + t.FullName);
        }

        /// <summary>An element of a typed container: with its own type when declared as object (or nullable reference), else the body only.</summary>
        static void WriteElement(BinaryWriter w, Type declared, object item)
        {
            if (declared == typeof(object) || !declared.IsValueType) WriteValue(w, item);
            else WriteBody(w, item);
        }

        public static object ReadValue(BinaryReader r)
        {
            byte c = r.ReadByte();
            if (c == TNull) return null;
            r.BaseStream.Position -= 1;
            Type t = ReadType(r);
            return ReadBody(r, t);
        }

        static object ReadElement(BinaryReader r, Type declared)
        {
            if (declared == typeof(object) || !declared.IsValueType) return ReadValue(r);
            return ReadBody(r, declared);
        }

        static object ReadBody(BinaryReader r, Type t)
        {
            if (t == typeof(byte)) return r.ReadByte();
            if (t == typeof(bool)) return r.ReadBoolean();
            if (t == typeof(short)) return r.ReadInt16();
            if (t == typeof(int)) return r.ReadInt32();
            if (t == typeof(long)) return r.ReadInt64();
            if (t == typeof(float)) return r.ReadSingle();
            if (t == typeof(double)) return r.ReadDouble();
            if (t == typeof(string)) return r.ReadString();
            if (t == typeof(UnityEngine.Vector3)) return new UnityEngine.Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            if (t == typeof(UnityEngine.Vector2)) return new UnityEngine.Vector2(r.ReadSingle(), r.ReadSingle());
            if (t == typeof(UnityEngine.Quaternion)) return new UnityEngine.Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                int n = r.ReadInt32();
                Array arr = Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++) arr.SetValue(ReadElement(r, et), i);
                return arr;
            }
            if (t == typeof(Hashtable))
            {
                int n = r.ReadInt32();
                Hashtable h = new Hashtable();
                for (int i = 0; i < n; i++) { object k = ReadValue(r); h[k] = ReadValue(r); }
                return h;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] a = t.GetGenericArguments();
                IDictionary d = (IDictionary)Activator.CreateInstance(t);
                int n = r.ReadInt32();
                for (int i = 0; i < n; i++) { object k = ReadElement(r, a[0]); d[k] = ReadElement(r, a[1]); }
                return d;
            }
            throw new InvalidDataException("cannot read type " + t.FullName);
        }

        /// <summary>A deep copy through the encoding (what a receiver on another machine would get).</summary>
        public static object Copy(object value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(ms);
                WriteValue(w, value);
                w.Flush();
                ms.Position = 0;
                return ReadValue(new BinaryReader(ms));
            }
        }
    }
}
