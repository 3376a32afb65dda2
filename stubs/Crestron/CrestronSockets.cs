// Stand-in for the Crestron runtime (Crestron.SimplSharp.CrestronSockets): a TCP client over a
// real socket, with the asynchronous connect and receive that the control system offers.
using System;
using System.Net.Sockets;
using System.Threading;

namespace Crestron.SimplSharp.CrestronSockets
{
    /// <summary>
    /// Crestron's SocketStatus also has SOCKET_STATUS_WAITING at 1, along with DNS and link-lost
    /// states, but this stub never reports any of them, so a connect that is still pending leaves
    /// ClientStatus at whatever value it had before.
    /// </summary>
    public enum SocketStatus
    {
        SOCKET_STATUS_NO_CONNECT = 0,
        SOCKET_STATUS_CONNECTED = 2,
        SOCKET_STATUS_CONNECT_FAILED = 3,
        SOCKET_STATUS_BROKEN_REMOTELY = 4,
        SOCKET_STATUS_BROKEN_LOCALLY = 5,
    }

    public enum SocketErrorCodes
    {
        SOCKET_OK = 0,
        SOCKET_NOT_CONNECTED = 1,
        SOCKET_OPERATION_PENDING = 2,
    }

    public class IPAddress
    {
        internal readonly System.Net.IPAddress Address;

        private IPAddress(System.Net.IPAddress address) { Address = address; }

        public static IPAddress Parse(string address) { return new IPAddress(System.Net.IPAddress.Parse(address)); }
    }

    public class IPEndPoint
    {
        internal readonly System.Net.IPEndPoint EndPoint;

        public IPEndPoint(IPAddress address, int port) { EndPoint = new System.Net.IPEndPoint(address.Address, port); }
    }

    public delegate void TCPClientSocketStatusChangeEventHandler(TCPClient client, SocketStatus status);

    public class TCPClient : IDisposable
    {
        private readonly System.Net.IPEndPoint endPoint;
        private readonly object gate = new object();
        private TcpClient client;
        private SocketStatus status = SocketStatus.SOCKET_STATUS_NO_CONNECT;

        public TCPClient(IPEndPoint endPoint, int bufferSize)
        {
            this.endPoint = endPoint.EndPoint;
            IncomingDataBuffer = new byte[bufferSize];
        }

        public event TCPClientSocketStatusChangeEventHandler SocketStatusChange;

        public byte[] IncomingDataBuffer { get; private set; }

        public SocketStatus ClientStatus { get { return status; } }

        private void SetStatus(TcpClient from, SocketStatus newStatus)
        {
            lock (gate)
            {
                if (from != client || status == newStatus) return;
                status = newStatus;
            }
            var handler = SocketStatusChange;
            if (handler != null) handler(this, newStatus);
        }

        public SocketErrorCodes ConnectToServerAsync(Action<TCPClient> callback)
        {
            TcpClient attempt;
            lock (gate)
            {
                if (client != null) client.Dispose();
                client = attempt = new TcpClient();
            }
            CrestronInvoke.BeginInvoke(_ =>
            {
                try
                {
                    attempt.Connect(endPoint);
                    SetStatus(attempt, SocketStatus.SOCKET_STATUS_CONNECTED);
                }
                catch (Exception)
                {
                    SetStatus(attempt, SocketStatus.SOCKET_STATUS_CONNECT_FAILED);
                }
                if (attempt == client) callback(this);
            });
            return SocketErrorCodes.SOCKET_OPERATION_PENDING;
        }

        /// <summary>Reads once into IncomingDataBuffer, then calls back with the count (0 when closed).</summary>
        public SocketErrorCodes ReceiveDataAsync(Action<TCPClient, int> callback)
        {
            TcpClient reading = client;
            if (reading == null || status != SocketStatus.SOCKET_STATUS_CONNECTED)
                return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            CrestronInvoke.BeginInvoke(_ =>
            {
                int count = 0;
                try { count = reading.GetStream().Read(IncomingDataBuffer, 0, IncomingDataBuffer.Length); }
                catch (Exception) { }
                if (count == 0)
                    SetStatus(reading, SocketStatus.SOCKET_STATUS_BROKEN_REMOTELY);
                if (reading == client) callback(this, count);
            });
            return SocketErrorCodes.SOCKET_OPERATION_PENDING;
        }

        public SocketErrorCodes SendData(byte[] data, int length)
        {
            TcpClient sending = client;
            if (sending == null || status != SocketStatus.SOCKET_STATUS_CONNECTED)
                return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            try { sending.GetStream().Write(data, 0, length); }
            catch (Exception) { SetStatus(sending, SocketStatus.SOCKET_STATUS_BROKEN_REMOTELY); return SocketErrorCodes.SOCKET_NOT_CONNECTED; }
            return SocketErrorCodes.SOCKET_OK;
        }

        public SocketErrorCodes DisconnectFromServer()
        {
            TcpClient closing = client;
            if (closing == null) return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            SetStatus(closing, SocketStatus.SOCKET_STATUS_BROKEN_LOCALLY);
            lock (gate) client = null;
            closing.Dispose();
            return SocketErrorCodes.SOCKET_OK;
        }

        public void Dispose() { DisconnectFromServer(); }
    }
}
