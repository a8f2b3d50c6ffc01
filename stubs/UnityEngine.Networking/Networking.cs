// Stand-in for UNet (UnityEngine.Networking) over real sockets. The server listens on TCP on every
// address; a client connects to the address given; each message is its id and its serialized body.
// The host's own client (ClientScene.ConnectLocalServer) talks to the server inside the process.
// Handlers run on the frame loop's thread, and a closed connection raises MsgType.Disconnect on the
// other side. NetworkDiscovery announces broadcastData by UDP every second to port 47777 of
// LAN_BROADCAST_ADDRESS (default 127.255.255.255, this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class MsgType
    {
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
        public const short Ready = 35;
    }

    public abstract class MessageBase
    {
        /// <summary>
        /// A message class that does not override these sends an empty body here, while UNet's
        /// weaver generates serialization of such a class's public fields.
        /// </summary>
        public virtual void Serialize(NetworkWriter writer) { }
        public virtual void Deserialize(NetworkReader reader) { }
    }

    public class NetworkWriter
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer;
        public NetworkWriter() { writer = new BinaryWriter(stream, Encoding.UTF8); }
        public void Write(string value) { writer.Write(value ?? string.Empty); }
        public void Write(bool value) { writer.Write(value); }
        public void Write(Vector3 v) { writer.Write(v.x); writer.Write(v.y); writer.Write(v.z); }
        public void Write(Quaternion q) { writer.Write(q.x); writer.Write(q.y); writer.Write(q.z); writer.Write(q.w); }
        /// <summary>
        /// Uses .NET's 7-bit varint, so 300 becomes the bytes 0xAC 0x02. UNet's packed form writes
        /// values up to 240 as one byte and marks longer ones with a lead byte above 240.
        /// </summary>
        public void WritePackedUInt32(uint value) { writer.Write7BitEncodedInt((int)value); }
        public byte[] ToArray() { writer.Flush(); return stream.ToArray(); }
    }

    public class NetworkReader
    {
        BinaryReader reader;
        public NetworkReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8); }
        public string ReadString() { return reader.ReadString(); }
        public bool ReadBoolean() { return reader.ReadBoolean(); }
        public uint ReadPackedUInt32() { return (uint)reader.Read7BitEncodedInt(); }
        public Vector3 ReadVector3() { return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }

        internal static void Dispatch(Dictionary<short, NetworkMessageDelegate> handlers, NetworkConnection conn, short id, byte[] body)
        {
            NetworkMessageDelegate handler;
            if (handlers.TryGetValue(id, out handler))
                Engine.Run(() => handler(new NetworkMessage { msgType = id, conn = conn, reader = new NetworkReader(body) }));
        }
    }

    public class NetworkConnection
    {
        public int connectionId;
        public string address = string.Empty;
        public bool isConnected;
        internal Action<short, byte[]> transmit;
        internal Action close;

        public bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected) return false;
            var writer = new NetworkWriter();
            msg.Serialize(writer);
            transmit(msgType, writer.ToArray());
            return true;
        }

        public void Disconnect()
        {
            if (!isConnected) return;
            isConnected = false;
            close();
        }

        /// <summary>Frames a TCP stream into messages; what arrives, and the end of the stream, reach the frame loop.</summary>
        internal void Attach(TcpClient tcp, Action<short, byte[]> received, Action closed)
        {
            var stream = tcp.GetStream();
            var writer = new BinaryWriter(stream);
            isConnected = true;
            // Each message goes out on one TCP stream as a 4-byte body length, a 2-byte id and
            // then the body, while UNet sends through its own UDP-based transport with channels.
            transmit = (id, body) =>
            {
                lock (writer)
                {
                    try
                    {
                        writer.Write(body.Length);
                        writer.Write(id);
                        writer.Write(body);
                        writer.Flush();
                    }
                    catch (Exception)
                    {
                    }
                }
            };
            close = tcp.Close;
            new Thread(() =>
            {
                try
                {
                    var reader = new BinaryReader(stream);
                    while (true)
                    {
                        int length = reader.ReadInt32();
                        short id = reader.ReadInt16();
                        byte[] body = reader.ReadBytes(length);
                        Engine.Post(() => received(id, body));
                    }
                }
                catch (Exception)
                {
                    Engine.Post(closed);
                }
            }) { IsBackground = true }.Start();
        }
    }

    public static class NetworkServer
    {
        static TcpListener listener;
        static Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        static List<NetworkConnection> live = new List<NetworkConnection>();
        static int nextId;

        public static bool active { get; private set; }
        /// <summary>Indexed by connection id, as UNet keeps it: a closed connection leaves null in its place.</summary>
        public static List<NetworkConnection> connections { get { return Enumerable.Range(0, nextId).Select(id => live.FirstOrDefault(c => c.connectionId == id)).ToList(); } }

        public static bool Listen(int serverPort)
        {
            var l = new TcpListener(IPAddress.Any, serverPort);
            try
            {
                l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                l.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("Listen on port " + serverPort + " failed: " + e.Message);
                return false;
            }
            listener = l;
            active = true;
            nextId = 1;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var tcp = l.AcceptTcpClient();
                        Engine.Post(() => Accept(l, tcp));
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            return true;
        }

        static void Accept(TcpListener l, TcpClient tcp)
        {
            if (l != listener)
            {
                tcp.Close();
                return;
            }
            var conn = new NetworkConnection { connectionId = nextId++, address = ((IPEndPoint)tcp.Client.RemoteEndPoint).Address.ToString() };
            conn.Attach(tcp, (id, body) => Dispatch(conn, id, body), () => Lost(conn));
            live.Add(conn);
            Dispatch(conn, MsgType.Connect, new byte[0]);
        }

        static void Lost(NetworkConnection conn)
        {
            if (!live.Remove(conn)) return;
            conn.isConnected = false;
            NetworkMessage.Dispatch(handlers, conn, MsgType.Disconnect, new byte[0]);
        }

        internal static void Dispatch(NetworkConnection conn, short id, byte[] body)
        {
            if (live.Contains(conn)) NetworkMessage.Dispatch(handlers, conn, id, body);
        }

        /// <summary>The server's side of the host's own client: connection 0.</summary>
        internal static NetworkConnection AddLocalClient(NetworkClient client, NetworkConnection clientSide)
        {
            var conn = new NetworkConnection { connectionId = 0, address = "localClient", isConnected = true };
            conn.transmit = (id, body) => Engine.Post(() => client.Dispatch(id, body));
            conn.close = () => clientSide.isConnected = false;
            live.Insert(0, conn);
            Engine.Post(() => Dispatch(conn, MsgType.Connect, new byte[0]));
            return conn;
        }

        internal static void RemoveLocalClient(NetworkConnection conn) { live.Remove(conn); }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public static void UnregisterHandler(short msgType) { handlers.Remove(msgType); }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            foreach (var conn in live.ToList()) conn.Send(msgType, msg);
            return active;
        }

        /// <summary>
        /// Goes over the same TCP stream as every other message, so these arrive in order. UNet
        /// sends them on an unreliable channel, where they can be lost or reordered.
        /// </summary>
        public static bool SendUnreliableToAll(short msgType, MessageBase msg) { return SendToAll(msgType, msg); }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            var conn = live.FirstOrDefault(c => c.connectionId == connectionId);
            if (conn != null) conn.Send(msgType, msg);
        }

        public static void Shutdown()
        {
            if (listener != null) listener.Stop();
            listener = null;
            foreach (var conn in live.ToList()) conn.Disconnect();
            live.Clear();
            nextId = 0;
            handlers.Clear();
            active = false;
        }
    }

    public class NetworkClient
    {
        public static List<NetworkClient> allClients = new List<NetworkClient>();
        Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        NetworkConnection conn;
        bool connecting;
        int attempt;

        /// <summary>True while some client is connected or connecting.</summary>
        public static bool active { get { return allClients.Any(c => c.connecting || c.isConnected); } }

        public NetworkClient() { allClients.Add(this); }

        public bool isConnected { get { return conn != null && conn.isConnected; } }
        public NetworkConnection connection { get { return conn; } }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public void UnregisterHandler(short msgType) { handlers.Remove(msgType); }

        public void Connect(string serverIp, int serverPort)
        {
            Disconnect();
            connecting = true;
            int current = ++attempt;
            var tcp = new TcpClient(AddressFamily.InterNetwork);
            tcp.ConnectAsync(serverIp, serverPort).ContinueWith(t => Engine.Post(() =>
            {
                if (current != attempt || !connecting)
                {
                    tcp.Close();
                    return;
                }
                connecting = false;
                conn = new NetworkConnection { connectionId = 1, address = serverIp };
                if (t.IsFaulted)
                {
                    Dispatch(MsgType.Disconnect, new byte[0]);
                    return;
                }
                var c = conn;
                conn.Attach(tcp, Dispatch, () =>
                {
                    if (!c.isConnected) return;
                    c.isConnected = false;
                    Dispatch(MsgType.Disconnect, new byte[0]);
                });
                Dispatch(MsgType.Connect, new byte[0]);
            }));
        }

        internal void ConnectLocal()
        {
            conn = new NetworkConnection { connectionId = 0, address = "localServer", isConnected = true };
            var serverSide = NetworkServer.AddLocalClient(this, conn);
            conn.transmit = (id, body) => Engine.Post(() => NetworkServer.Dispatch(serverSide, id, body));
            conn.close = () => NetworkServer.RemoveLocalClient(serverSide);
            Engine.Post(() => Dispatch(MsgType.Connect, new byte[0]));
        }

        internal void Dispatch(short id, byte[] body)
        {
            if (conn != null) NetworkMessage.Dispatch(handlers, conn, id, body);
        }

        public bool Send(short msgType, MessageBase msg) { return conn != null && conn.Send(msgType, msg); }

        public void Disconnect()
        {
            connecting = false;
            if (conn != null) conn.Disconnect();
        }

        public void Shutdown()
        {
            Disconnect();
            allClients.Remove(this);
        }
    }

    public static class ClientScene
    {
        public static NetworkClient ConnectLocalServer()
        {
            var client = new NetworkClient();
            client.ConnectLocal();
            return client;
        }
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        public int broadcastPort = 47777;
        public string broadcastData = "HELLO";
        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }
        UdpClient udp;
        Timer timer;

        /// <summary>
        /// Sets nothing up here, and both Start methods work without it, while in UNet they return
        /// false until Initialize has succeeded.
        /// </summary>
        public bool Initialize() { return true; }

        public bool StartAsServer()
        {
            StopBroadcast();
            var target = new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("LAN_BROADCAST_ADDRESS") ?? "127.255.255.255"), broadcastPort);
            var data = Encoding.UTF8.GetBytes(broadcastData);
            var u = udp = new UdpClient { EnableBroadcast = true };
            // Sends every 1000 ms, a fixed interval, and sends only the data text. UNet's
            // NetworkDiscovery takes the interval from broadcastInterval and adds its broadcast
            // key, version and subversion to each packet.
            timer = new Timer(_ =>
            {
                try
                {
                    u.Send(data, data.Length, target);
                }
                catch (Exception)
                {
                }
            }, null, 0, 1000);
            running = isServer = true;
            return true;
        }

        public bool StartAsClient()
        {
            StopBroadcast();
            var u = udp = new UdpClient();
            u.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            u.Client.Bind(new IPEndPoint(IPAddress.Any, broadcastPort));
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        IPEndPoint from = null;
                        // Any datagram on the port is passed on as text, while UNet reports only
                        // broadcasts whose key, version and subversion match the client's.
                        string text = Encoding.UTF8.GetString(u.Receive(ref from));
                        Engine.Post(() =>
                        {
                            if (u == udp) OnReceivedBroadcast(from.Address.ToString(), text);
                        });
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            running = isClient = true;
            return true;
        }

        public void StopBroadcast()
        {
            if (timer != null) timer.Dispose();
            if (udp != null) udp.Close();
            timer = null;
            udp = null;
            running = isServer = isClient = false;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        void OnDestroy() { StopBroadcast(); }
    }
}
