// Stand-in for the alarm panel (a device). It listens on 127.0.0.1 and answers the panel protocol
// from its own state: a UDL password, a state byte per zone and per area, the event subscription
// and the last keys pressed. Written from the project's callers; it does not use the project's code.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PanelStandIn
{
    public class Panel
    {
        private const byte Ack = 6;
        private const byte Nak = 21;
        private const int ZoneCategory = 1;
        private const int AreaCategory = 2;
        private static readonly string[] AreaNames = { "Disarmed", "In exit", "In entry", "Armed", "Part armed", "In alarm" };

        private readonly object gate = new object();
        private readonly string password;
        private readonly byte[] zones;
        private readonly byte[] areas;
        private readonly List<Connection> connections = new List<Connection>();
        private string keys = string.Empty;
        private TcpListener listener;

        public Panel(string password, int zoneCount, int areaCount)
        {
            this.password = password;
            zones = new byte[zoneCount + 1];
            areas = new byte[areaCount + 1];
        }

        public int Port { get; private set; }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public byte ZoneState(int zone) { lock (gate) return zones[zone]; }

        public byte AreaState(int area) { lock (gate) return areas[area]; }

        /// <summary>The panel's physical side: a zone changes, and subscribers hear of it.</summary>
        public void SetZone(int zone, byte state)
        {
            lock (gate) { if (zones[zone] != state) { zones[zone] = state; SendEvent(ZoneCategory, zone, state); } }
        }

        public void SetArea(int area, byte state)
        {
            lock (gate) { if (areas[area] != state) { areas[area] = state; SendEvent(AreaCategory, area, state); } }
        }

        /// <summary>The communicator resets: it sends "AT" and forgets the logon.</summary>
        public void ResetCommunicator()
        {
            lock (gate)
            {
                foreach (var connection in connections)
                {
                    connection.LoggedOn = false;
                    connection.Send(Encoding.ASCII.GetBytes("AT"));
                }
            }
        }

        private static byte Crc(byte[] data, int count)
        {
            byte crc = 0xFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x85 : crc << 1);
            }
            return crc;
        }

        private static byte[] Frame(char direction, byte sequence, byte type, byte[] body)
        {
            var frame = new byte[body.Length + 6];
            frame[0] = (byte)'t';
            frame[1] = (byte)direction;
            frame[2] = (byte)frame.Length;
            frame[3] = sequence;
            frame[4] = type;
            Array.Copy(body, 0, frame, 5, body.Length);
            frame[frame.Length - 1] = Crc(frame, frame.Length - 1);
            return frame;
        }

        private void SendEvent(int category, int number, byte state)
        {
            foreach (var connection in connections)
            {
                if ((connection.Subscription & (1 << category)) != 0)
                    connection.Send(Frame('M', 0, (byte)category, new[] { (byte)number, state }));
            }
        }

        private void Accept()
        {
            while (true)
            {
                var connection = new Connection(listener.AcceptTcpClient());
                lock (gate) connections.Add(connection);
                new Thread(() => Serve(connection)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Connection connection)
        {
            var buffer = new List<byte>();
            var chunk = new byte[1024];
            try
            {
                int count;
                while ((count = connection.Stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    for (int i = 0; i < count; i++) buffer.Add(chunk[i]);
                    while (buffer.Count >= 3 && buffer.Count >= buffer[2])
                    {
                        byte[] frame = buffer.GetRange(0, buffer[2]).ToArray();
                        buffer.RemoveRange(0, frame.Length);
                        if (frame.Length < 6 || frame[0] != 't' || frame[1] != 'C' || Crc(frame, frame.Length - 1) != frame[frame.Length - 1])
                        {
                            buffer.Clear();
                            break;
                        }
                        byte[] args = new byte[frame.Length - 6];
                        Array.Copy(frame, 5, args, 0, args.Length);
                        lock (gate) connection.Send(Frame('R', frame[3], frame[4], Answer(connection, frame[4], args)));
                    }
                }
            }
            catch (Exception) { }
            lock (gate) connections.Remove(connection);
            connection.Client.Dispose();
        }

        /// <summary>The reply to one command, under the lock.</summary>
        private byte[] Answer(Connection connection, byte command, byte[] args)
        {
            if (command == 1)
            {
                connection.LoggedOn = Encoding.ASCII.GetString(args) == password;
                return new[] { connection.LoggedOn ? Ack : Nak };
            }
            if (!connection.LoggedOn)
                return new[] { Nak };
            switch (command)
            {
                case 2:
                    var states = new byte[args[1]];
                    for (int i = 0; i < states.Length; i++)
                        states[i] = args[0] + i < zones.Length ? zones[args[0] + i] : (byte)0;
                    return states;
                case 4:
                    SetZone(args[0], (byte)(zones[args[0]] | 32));
                    break;
                case 5:
                    SetZone(args[0], (byte)(zones[args[0]] & ~32));
                    break;
                case 6:
                    ForEachArea(args[2] | (args[1] << 8), area => SetArea(area, (byte)(args[0] == 0 ? 3 : 4)));
                    break;
                case 8:
                    ForEachArea(args[0], area => SetArea(area, 0));
                    break;
                case 9:
                    ForEachArea(args[0], area => { if (areas[area] == 5) SetArea(area, 0); });
                    break;
                case 12:
                    keys += args[0] >= 1 && args[0] <= 10 ? (char)('0' + args[0] % 10) : '*';
                    if (keys.Length > 16) keys = keys.Substring(keys.Length - 16);
                    break;
                case 13:
                    string line1 = "Area 1 " + AreaNames[Math.Min(areas.Length > 1 ? (int)areas[1] : 0, AreaNames.Length - 1)];
                    return Encoding.ASCII.GetBytes(line1.PadRight(16).Substring(0, 16) + keys.PadRight(16));
                case 23:
                    DateTime now = DateTime.Now;
                    return new[] { (byte)now.Day, (byte)now.Month, (byte)(now.Year % 100), (byte)now.Hour, (byte)now.Minute, (byte)now.Second };
                case 37:
                    connection.Subscription = args[0] | (args[1] << 8);
                    break;
                default:
                    return new[] { Nak };
            }
            return new[] { Ack };
        }

        private void ForEachArea(int mask, Action<int> action)
        {
            for (int area = 1; area < areas.Length && area <= 16; area++)
            {
                if ((mask & (1 << (area - 1))) != 0) action(area);
            }
        }

        private class Connection
        {
            public Connection(TcpClient client)
            {
                Client = client;
                Stream = client.GetStream();
            }

            public TcpClient Client { get; private set; }

            public NetworkStream Stream { get; private set; }

            public bool LoggedOn { get; set; }

            public int Subscription { get; set; }

            public void Send(byte[] bytes)
            {
                try { Stream.Write(bytes, 0, bytes.Length); }
                catch (Exception) { }
            }
        }
    }
}
