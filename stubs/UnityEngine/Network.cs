// A plain stand-in for the Unity engine: the legacy Network API, NetworkView and BitStream.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// A loopback TCP imitation of Unity's legacy networking. Background threads read peer messages
    /// into a queue that the frame loop handles, the server relays and buffers them, and views are
    /// matched by id on each peer. Unlike Unity, RPCMode here has only All, AllBuffered and
    /// OthersBuffered, with no Server or Others.
    /// </summary>
    public enum RPCMode { All, AllBuffered, OthersBuffered }

    public class NetworkView : Component
    {
        [NonSerialized] internal int _id, _owner;

        public bool isMine { get { return _owner == Network._me; } }

        public void RPC(string name, RPCMode mode, params object[] args) { Network.Rpc(this, name, mode, args); }
    }

    /// <summary>The owner writes the values in order; the other peers read them in the same order.</summary>
    public class BitStream
    {
        readonly List<object> _values;
        int _next;

        internal BitStream(List<object> values, bool reading)
        {
            _values = values;
            isReading = reading;
        }

        public bool isReading { get; private set; }

        public void Serialize(ref int value) { value = Next(value); }
        public void Serialize(ref Vector3 value) { value = Next(value); }
        public void Serialize(ref Quaternion value) { value = Next(value); }

        T Next<T>(T value)
        {
            if(!isReading)
                _values.Add(value);
            return isReading ? (T)_values[_next++] : value;
        }
    }

    /// <summary>TCP on this machine. The server relays what a client sends and replays the buffered messages
    /// to whoever joins. Views are found by id on every peer; a message for a view that is gone is dropped.
    /// Messages are taken in on the frame loop and wait while a level loads.</summary>
    public static class Network
    {
        internal static int _me;
        static int _lastView, _lastPeer;
        static float _nextSerialize;
        static TcpListener _listener;
        static readonly List<TcpClient> _peers = new List<TcpClient>();
        static readonly ConcurrentQueue<KeyValuePair<TcpClient, object[]>> _inbox = new ConcurrentQueue<KeyValuePair<TcpClient, object[]>>();
        static readonly Dictionary<int, NetworkView> _views = new Dictionary<int, NetworkView>();
        static readonly List<object[]> _buffer = new List<object[]>();

        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }

        public static void InitializeServer(int connections, int port, bool useNat)
        {
            try
            {
                // Binds only to loopback, so only this machine can join, and useNat is ignored.
                // Here connections sets the listen backlog, not a cap on players as in Unity.
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start(connections);
            }
            catch(SocketException e)
            {
                Debug.Log("Failed to start a server on port " + port + ": " + e.Message);
                return;
            }
            TcpListener listener = _listener;
            Background(() =>
            {
                while(true)
                    Open(listener.AcceptTcpClient());
            });
            isServer = true;
            _me = 0;
            Engine.Broadcast("OnServerInitialized");
        }

        public static void Connect(string host, int port)
        {
            Background(() =>
            {
                try
                {
                    Open(new TcpClient(host, port));
                }
                catch(SocketException e)
                {
                    Enqueue(null, "fail", host + ":" + port + ": " + e.Message);
                }
            });
        }

        /// <summary>
        /// Sends no OnDisconnectedFromServer message, unlike Unity, which sends it to scripts when
        /// a peer disconnects.
        /// </summary>
        public static void Disconnect()
        {
            if(_listener != null)
                _listener.Stop();
            _listener = null;
            foreach(TcpClient peer in _peers)
                peer.Close();
            _peers.Clear();
            _inbox.Clear();
            isServer = isClient = false;
            _views.Clear();
            _buffer.Clear();
        }

        static void Background(Action action)
        {
            new Thread(() =>
            {
                try
                {
                    action();
                }
                catch(Exception) {}
            }) { IsBackground = true }.Start();
        }

        static void Enqueue(TcpClient from, params object[] message) { _inbox.Enqueue(new KeyValuePair<TcpClient, object[]>(from, message)); }

        /// <summary>Reads a peer's messages into the inbox until it closes.</summary>
        static void Open(TcpClient client)
        {
            Enqueue(client, "open");
            Background(() =>
            {
                BinaryReader reader = new BinaryReader(client.GetStream());
                try
                {
                    while(true)
                    {
                        object[] message = new object[reader.ReadInt32()];
                        for(int i = 0; i < message.Length; i++)
                        {
                            char type = reader.ReadChar();
                            message[i] = type == 'i' ? reader.ReadInt32() : type == 'b' ? reader.ReadBoolean() : type == 's' ? reader.ReadString()
                                : type == 'v' ? new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle())
                                : (object)new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        }
                        Enqueue(client, message);
                    }
                }
                finally
                {
                    Enqueue(client, "drop");
                }
            });
        }

        static void Write(TcpClient peer, object[] message)
        {
            try
            {
                BinaryWriter w = new BinaryWriter(peer.GetStream());
                w.Write(message.Length);
                foreach(object o in message)
                {
                    if(o is int) { w.Write('i'); w.Write((int)o); }
                    else if(o is bool) { w.Write('b'); w.Write((bool)o); }
                    else if(o is string) { w.Write('s'); w.Write((string)o); }
                    else if(o is Vector3) { Vector3 v = (Vector3)o; w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); }
                    else { Quaternion q = (Quaternion)o; w.Write('q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
                }
                w.Flush();
            }
            catch(Exception)
            {
                _peers.Remove(peer);
            }
        }

        internal static void Poll()
        {
            KeyValuePair<TcpClient, object[]> item;
            while(!Engine.Loading && _inbox.TryDequeue(out item))
                Handle(item.Key, item.Value);
        }

        static void Handle(TcpClient from, object[] message)
        {
            string kind = (string)message[0];
            NetworkView view = null;
            if(kind == "fail")
            {
                Debug.Log("Failed to connect to " + message[1]);
                Engine.Broadcast("OnFailedToConnect");
            }
            else if(kind == "open")
            {
                // The server sends no OnPlayerConnected here, and a drop below sends no
                // OnPlayerDisconnected, unlike Unity, which sends both to the server's scripts.
                _peers.Add(from);
                if(isServer)
                {
                    Write(from, new object[] { "hello", ++_lastPeer });
                    foreach(object[] buffered in _buffer.ToArray())
                        Write(from, buffered);
                }
            }
            else if(!_peers.Contains(from))
                return;
            else if(kind == "drop")
                _peers.Remove(from);
            else if(kind == "hello")
            {
                _me = (int)message[1];
                isClient = true;
                Engine.Broadcast("OnConnectedToServer");
            }
            else if(kind == "inst")
                Spawn(Engine.Prefab((string)message[1]), message);
            else if(_views.TryGetValue((int)message[1], out view) && kind == "rpc")
                Call(view, (string)message[2], message.Skip(4).ToArray());
            else if(view)
                Call(view, "OnSerializeNetworkView", new object[] { new BitStream(message.Skip(2).ToList(), true) });
            if(isServer && (kind == "inst" || kind == "rpc" || kind == "ser"))
                Send(message, kind == "inst" || kind == "rpc" && (int)message[3] != (int)RPCMode.All, from);
        }

        /// <summary>Buffered: a peer that joins later makes it too. The prefab is found by name on the other peers.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            GameObject g = prefab as GameObject ?? ((Component)prefab).gameObject;
            // The group argument is ignored, unlike Unity, which tags the instantiation with that
            // network group.
            object[] message = { "inst", g.name, _me * 100000 + ++_lastView, _me, position, rotation };
            Send(message, true);
            return Spawn(prefab, message);
        }

        static Object Spawn(Object prefab, object[] message)
        {
            Object clone = Object.Instantiate(prefab, (Vector3)message[4], (Quaternion)message[5]);
            NetworkView view = (clone as GameObject ?? ((Component)clone).gameObject).GetComponent<NetworkView>();
            view._id = (int)message[2];
            view._owner = (int)message[3];
            _views[view._id] = view;
            return clone;
        }

        internal static void Rpc(NetworkView view, string name, RPCMode mode, object[] args)
        {
            Send(new object[] { "rpc", view._id, name, (int)mode }.Concat(args).ToArray(), mode != RPCMode.All);
            if(mode != RPCMode.OthersBuffered)
                Call(view, name, args);
        }

        /// <summary>Every script on the view's object that has the method or message gets it.</summary>
        static void Call(NetworkView view, string name, object[] args)
        {
            if(view)
                foreach(Component c in view.gameObject._components.ToArray())
                    Engine.Send(c, name, args);
        }

        static void Send(object[] message, bool buffered, TcpClient except = null)
        {
            if(buffered && isServer)
                _buffer.Add(message);
            foreach(TcpClient peer in _peers.ToArray())
                if(peer != except)
                    Write(peer, message);
        }

        /// <summary>Several times a second the owner of each view writes its scripts' state to the others.</summary>
        internal static void Tick()
        {
            if(_peers.Count == 0 || Time.time < _nextSerialize)
                return;
            // Sends ten times a second at a fixed rate, unlike Unity, whose Network.sendRate
            // defaults to 15 and can be set.
            _nextSerialize = Time.time + 0.1f;
            foreach(NetworkView view in _views.Values.ToArray())
                if(view && view.isMine)
                {
                    List<object> values = new List<object>();
                    Call(view, "OnSerializeNetworkView", new object[] { new BitStream(values, false) });
                    Send(new object[] { "ser", view._id }.Concat(values).ToArray(), false);
                }
        }
    }
}
