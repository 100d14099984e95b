// Stand-in for the Unity engine's retired legacy networking (plain stand-in), working for real over
// TCP between processes: one server, its clients, RPCs by name, and the engine's network messages.
// Unity's retired master-server service is a plain registry inside this process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -2, ConnectionFailed = 15 }
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
    public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

    public struct NetworkPlayer
    {
        internal int id;
        internal NetworkPlayer(int id) { this.id = id; }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
        public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return id.ToString(); }
    }

    public class NetworkView : Behaviour
    {
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            // Buffered modes are sent just like Others and All here and nothing is stored, so a
            // player who connects later gets none of these calls, unlike Unity, which replays
            // buffered RPCs to players who join afterwards.
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered) Network.Execute(name, args);
            Network.Send(name, mode == RPCMode.Server ? Network.ToServer : Network.ToOthers, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target == Network.player) Network.Execute(name, args);
            else Network.Send(name, target.id, args);
        }
    }

    public static class Network
    {
        internal const int ToServer = -2, ToOthers = -1;

        class Peer
        {
            public int id; public TcpClient client; public BinaryWriter writer;
            public void Write(byte[] frame) { lock (this) { writer.Write(frame.Length); writer.Write(frame); writer.Flush(); } }
        }

        static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        static readonly Dictionary<int, Peer> peers = new Dictionary<int, Peer>();
        static TcpListener listener;
        static Peer server;
        static int nextId, session;

        public static NetworkPeerType peerType { get; private set; }
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        public static NetworkPlayer player { get; private set; }
        /// <summary>
        /// Only the server adds entries to peers, so on a client this gives an empty array, while
        /// in Unity a client's connections holds the server.
        /// </summary>
        public static NetworkPlayer[] connections { get { lock (peers) return peers.Keys.Select(i => new NetworkPlayer(i)).ToArray(); } }
        internal static int ListenPort { get { return listener == null ? 0 : ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public static string natFacilitatorIP;
        public static int natFacilitatorPort;

        static Network() { Engine.beforeFrame.Add(Pump); }

        static void Pump()
        {
            Action a;
            while (inbox.TryDequeue(out a)) a();
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort) { return InitializeServer(connections, listenPort, false); }
        /// <summary>
        /// The connections limit and useNat are ignored in this stub, so any number of clients may
        /// connect over TCP, whereas Unity refuses players beyond the limit.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            try
            {
                listener = new TcpListener(IPAddress.Any, listenPort);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("Failed to initialize network interface: " + e.Message);
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            peerType = NetworkPeerType.Server;
            player = new NetworkPlayer(0);
            nextId = 1;
            int s = ++session;
            var l = listener;
            new Thread(() => Accept(l, s)) { IsBackground = true }.Start();
            inbox.Enqueue(() => Engine.Broadcast("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        static void Accept(TcpListener l, int s)
        {
            while (true)
            {
                TcpClient c;
                try { c = l.AcceptTcpClient(); } catch { return; }
                var peer = new Peer { client = c, writer = new BinaryWriter(c.GetStream()) };
                lock (peers) { peer.id = nextId++; peers[peer.id] = peer; }
                peer.Write(BitConverter.GetBytes(peer.id));
                inbox.Enqueue(() => Engine.Broadcast("OnPlayerConnected", new NetworkPlayer(peer.id)));
                new Thread(() => Read(peer, s)) { IsBackground = true }.Start();
            }
        }

        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            if (peerType != NetworkPeerType.Disconnected) { Debug.LogError("Already connected"); return NetworkConnectionError.ConnectionFailed; }
            peerType = NetworkPeerType.Connecting;
            int s = ++session;
            new Thread(() =>
            {
                var c = new TcpClient();
                try
                {
                    if (!c.ConnectAsync(IP, remotePort).Wait(5000)) throw new TimeoutException();
                    var peer = new Peer { client = c, writer = new BinaryWriter(c.GetStream()) };
                    var welcome = new BinaryReader(c.GetStream());
                    int id = BitConverter.ToInt32(welcome.ReadBytes(welcome.ReadInt32()), 0);
                    inbox.Enqueue(() =>
                    {
                        if (s != session) { c.Close(); return; }
                        server = peer;
                        player = new NetworkPlayer(id);
                        peerType = NetworkPeerType.Client;
                        Engine.Broadcast("OnConnectedToServer");
                    });
                    Read(peer, s);
                }
                catch (Exception)
                {
                    c.Close();
                    inbox.Enqueue(() =>
                    {
                        if (s != session) return;
                        peerType = NetworkPeerType.Disconnected;
                        Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                    });
                }
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        // A host from the in-process master-server registry is addressed as "ip:port".
        public static NetworkConnectionError Connect(string guid)
        {
            int colon = guid.LastIndexOf(':');
            return Connect(guid.Substring(0, colon), int.Parse(guid.Substring(colon + 1)));
        }

        public static void Disconnect() { Disconnect(200); }
        /// <summary>
        /// The timeout is ignored here: sockets are closed at once, and peers get no disconnect
        /// notice before the close as they would in Unity.
        /// </summary>
        public static void Disconnect(int timeout)
        {
            var was = peerType;
            session++;
            peerType = NetworkPeerType.Disconnected;
            if (listener != null) { listener.Stop(); listener = null; }
            lock (peers) { foreach (var p in peers.Values) p.client.Close(); peers.Clear(); }
            if (server != null) { server.client.Close(); server = null; }
            if (was == NetworkPeerType.Client || was == NetworkPeerType.Server)
                Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        static void Read(Peer peer, int s)
        {
            var reader = new BinaryReader(peer.client.GetStream());
            try
            {
                while (true)
                {
                    byte[] frame = reader.ReadBytes(reader.ReadInt32());
                    inbox.Enqueue(() => { if (s == session) Receive(peer, frame); });
                }
            }
            catch (Exception) { }
            inbox.Enqueue(() =>
            {
                if (s != session) return;
                if (isServer)
                {
                    lock (peers) peers.Remove(peer.id);
                    Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer(peer.id));
                }
                else
                {
                    server = null;
                    peerType = NetworkPeerType.Disconnected;
                    Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
                }
            });
        }

        internal static void Send(string name, int target, object[] args)
        {
            if (peerType != NetworkPeerType.Server && peerType != NetworkPeerType.Client)
            {
                Debug.LogError("Can't send RPC function since no connection was started.");
                return;
            }
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(name);
            w.Write(target);
            w.Write(player.id);
            w.Write(args.Length);
            // Only int, float, bool, string and NetworkPlayer are written; a Vector3 or
            // Quaternion, which Unity's RPCs also carry, throws ArgumentException here.
            foreach (var a in args)
            {
                if (a is int) { w.Write((byte)0); w.Write((int)a); }
                else if (a is float) { w.Write((byte)1); w.Write((float)a); }
                else if (a is bool) { w.Write((byte)2); w.Write((bool)a); }
                else if (a is string) { w.Write((byte)3); w.Write((string)a); }
                else if (a is NetworkPlayer) { w.Write((byte)4); w.Write(((NetworkPlayer)a).id); }
                else throw new ArgumentException("RPC argument of type " + (a == null ? "null" : a.GetType().Name) + " can't be sent");
            }
            Route(ms.ToArray(), target, player.id);
        }

        static void Route(byte[] frame, int target, int sender)
        {
            try
            {
                if (isClient) { server.Write(frame); return; }
                Peer[] to;
                lock (peers) to = peers.Values.Where(p => target == ToOthers ? p.id != sender : p.id == target).ToArray();
                if (to.Length == 0 && target >= 0) Debug.LogError("RPC target " + target + " is not connected");
                foreach (var p in to) p.Write(frame);
            }
            catch (Exception e) { Debug.LogError("RPC send failed: " + e.Message); }
        }

        static void Receive(Peer from, byte[] frame)
        {
            var r = new BinaryReader(new MemoryStream(frame));
            string name = r.ReadString();
            int target = r.ReadInt32(), sender = r.ReadInt32();
            var args = new object[r.ReadInt32()];
            for (int i = 0; i < args.Length; i++)
            {
                switch (r.ReadByte())
                {
                    case 0: args[i] = r.ReadInt32(); break;
                    case 1: args[i] = r.ReadSingle(); break;
                    case 2: args[i] = r.ReadBoolean(); break;
                    case 3: args[i] = r.ReadString(); break;
                    default: args[i] = new NetworkPlayer(r.ReadInt32()); break;
                }
            }
            if (isServer && target != ToServer && target != 0) Route(frame, target, sender);
            if (isClient || target == ToServer || target == ToOthers || target == 0) Execute(name, args);
        }

        // Runs every [RPC] method of that name on the scripts of objects that hold a NetworkView.
        internal static void Execute(string name, object[] args)
        {
            // Unity delivers an RPC only to the scripts on the NetworkView it was called through,
            // matched by view ID; here every live scene object holding any NetworkView is
            // searched, so a method of that name and argument count runs on all of them.
            var targets = Engine.LiveObjects().Where(g => g.sceneData != null && g.GetComponent<NetworkView>() != null)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            bool found = false;
            foreach (var c in targets)
            {
                MethodInfo m = Engine.FindMethod(c.GetType(), name, args.Length);
                if (m == null || !m.IsDefined(typeof(RPC), false) || c.destroyed) continue;
                found = true;
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to a NetworkView");
        }
    }

    public sealed class Ping
    {
        volatile bool done;
        public bool isDone { get { return done; } }
        public int time { get; private set; }

        // Checks the address on a background thread; done when answered or timed out.
        public Ping(string address)
        {
            time = -1;
            new Thread(() =>
            {
                try
                {
                    var reply = new System.Net.NetworkInformation.Ping().Send(address, 2000);
                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) time = (int)reply.RoundtripTime;
                }
                catch (Exception) { }
                done = true;
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Empty in this stub; in Unity this frees the ping's native resources.
        /// </summary>
        public void DestroyPing() { }
    }

    public class HostData
    {
        public string gameType, gameName, guid;
    }

    public static class MasterServer
    {
        public static string ipAddress;
        public static int port;
        static readonly List<HostData> registry = new List<HostData>();
        static HostData[] list = new HostData[0];
        static HostData own;

        public static void RegisterHost(string gameTypeName, string gameName)
        {
            if (!Network.isServer) { Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer); return; }
            UnregisterHost();
            own = new HostData { gameType = gameTypeName, gameName = gameName, guid = "127.0.0.1:" + Network.ListenPort };
            registry.Add(own);
            Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
        }

        public static void UnregisterHost() { registry.Remove(own); own = null; }
        /// <summary>
        /// Unity answers a host-list request asynchronously from its master server and then sends
        /// OnMasterServerEvent with HostListReceived; here the list is filled at once from this
        /// process's registry and no event is sent, so callers only see it by polling.
        /// </summary>
        public static void RequestHostList(string gameTypeName) { list = registry.Where(h => h.gameType == gameTypeName).ToArray(); }
        public static HostData[] PollHostList() { return list; }
    }
}

namespace UnityEngine.Networking
{
    // The scripts import this namespace; the stand-in's legacy networking lives in UnityEngine.
    internal static class Namespace { }
}
