// A plain stand-in for the Unity engine: the legacy Network API, NetworkView and BitStream.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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

    /// <summary>Views are found by id on every peer; a message for a view that is gone is dropped.</summary>
    public static class Network
    {
        internal static int _me;
        static int _lastView;
        static readonly Dictionary<int, NetworkView> _views = new Dictionary<int, NetworkView>();
        static readonly List<object[]> _buffer = new List<object[]>();

        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }

        public static void InitializeServer(int connections, int port, bool useNat)
        {
            isServer = true;
            _me = 0;
            Engine.Broadcast("OnServerInitialized");
        }

        public static void Connect(string host, int port)
        {
            Debug.Log("Failed to connect to " + host + ":" + port);
            Engine.Broadcast("OnFailedToConnect");
        }

        public static void Disconnect()
        {
            isServer = isClient = false;
            _views.Clear();
            _buffer.Clear();
        }

        /// <summary>Buffered: a peer that joins later makes it too. The prefab is found by name on the other peers.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            GameObject g = prefab as GameObject ?? ((Component)prefab).gameObject;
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

        static void Send(object[] message, bool buffered)
        {
            if(buffered && isServer)
                _buffer.Add(message);
        }

        internal static void Poll() {}

        internal static void Tick() {}
    }
}
