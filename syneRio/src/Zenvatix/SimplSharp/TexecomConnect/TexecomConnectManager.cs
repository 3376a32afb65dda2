using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronSockets;
using syneRio;

namespace Zenvatix.SimplSharp.TexecomConnect
{
    /// <summary>
    /// Drives one panel connection: Heartbeat runs the connection state machine on a timer, Receive
    /// reassembles and dispatches panel messages, and a worker loop sends one queued command at a
    /// time and resends it until a matching response arrives.
    /// </summary>
    public class TexecomConnectManager : IDisposable
    {
        /// <summary>
        /// The methods the client needs to implement to recieve data from the server
        /// </summary>
        public delegate void ClientStatusChangedDelegate(ushort status);

        public delegate void ClientMessageDelegate(SimplSharpString msg, ushort status);

        public delegate void LCDDisplayDelegate(SimplSharpString line1, SimplSharpString line2);

        internal static String LogPrefix = @"Texecom/ConnectManager";

        private enum ConnectionState
        {
            Disconnected = 0,
            PendingConnection = 1,
            ConnectionInProgress = 2,
            ConnectedPreAuth = 3,
            Idle = 4,
            WaitingOnResponse = 5,
            ModemResetting = 6
        }

        /// <summary>
        /// Guards socket creation and teardown in Connect and Disconnect, so a second Connect while
        /// a socket exists does nothing.
        /// </summary>
        private readonly CCriticalSection socketCriticalSection = new CCriticalSection();
        /// <summary>
        /// Holds at most 20 commands; further commands are dropped with a diagnostic rather than
        /// blocking the caller.
        /// </summary>
        private CrestronQueue<QueuedCommand> msgToSend = new CrestronQueue<QueuedCommand>(20);
        /// <summary>
        /// Read only once, when the worker loop starts, so later changes do not alter the loop's
        /// sleep; at 250 ms, 10 wait ticks give roughly 2.5 s before a resend.
        /// </summary>
        internal int QueueIntervalMs = 250;
        internal int ResponseWaitTicks;
        private int retryCount = 0;
        private byte[] recvBuffer;
        private ConnectionState serverConnectionState;
        private IPAddress serverIP;
        private ushort serverPort;
        private string serverUDL;

        private TCPClient socket;
        /// <summary>
        /// Sequence number stamped into the next built command; it advances only when a command is
        /// actually enqueued, and wraps from 255 to 0.
        /// </summary>
        private byte stateSeqNo;
        /// <summary>
        /// Count of valid bytes at the front of recvBuffer; bytes beyond it are stale.
        /// </summary>
        private int tcpBytes;

        private CTimer timer;
        private bool zoneStateInitial;
        /// <summary>
        /// Zone number the next entry of a zone state response belongs to; advanced once per entry
        /// while the response is parsed.
        /// </summary>
        private int zoneStatusReqStart;

        private LicenceMonitor licenceHandler;
        private bool debugEnabled;

        private bool autoUpdateDisplay;
        private QueuedCommand currentMessage;
        private CCriticalSection queueCriticalSection = new CCriticalSection();

        /// <summary>
        /// The 1024-byte receive buffer matches the socket buffer size given in Connect, so one
        /// read always fits once the buffer has been emptied.
        /// </summary>
        public TexecomConnectManager()
        {
            setUpLicence();
            recvBuffer = new byte[1024];
            StatusDispatcher.RegisterConnectManager(this);
        }

        // event handles for use by external clients
        public ClientStatusChangedDelegate ClientStatusChanged { get; set; }

        public ClientMessageDelegate ClientMessage { get; set; }

        public LCDDisplayDelegate LCDDisplayUpdated { get; set; }

        public void Debug(ushort isOn)
        {
            debugEnabled = isOn == 1;
        }

        /// <summary>
        /// Must run before Connect, which builds its endpoint from these values. IPAddress.Parse
        /// throws on a malformed address, and the method otherwise always returns 1.
        /// </summary>
        public int Initialise(SimplSharpString ipAddress, ushort ipPort, SimplSharpString udlPassword, SimplSharpString offlineKey)
        {
            serverIP = IPAddress.Parse(ipAddress.ToString());
            serverPort = ipPort;
            serverUDL = udlPassword.ToString();
            this.licenceHandler.ApplyOfflineKey(offlineKey.ToString());

            return 1;
        }

        private void setUpLicence()
        {
            var setting = new ConnectionSettings();
            setting.ProductCode("<PRODUCT_CODE>");
            setting.ApiKey("TexecomConnect");
            setting.LicenceKey("SafeAsHouses");
            setting.AllowTrial(false);
            setting.SkipValidation(true);
            this.licenceHandler = new LicenceMonitor(setting);
        }

        /// <summary>
        /// Only creates the socket and starts the timer; the first heartbeat, 3 s later, starts the
        /// actual connect. The worker loop started here keeps running until the state becomes
        /// Disconnected or a later Connect replaces the socket it was started for.
        /// </summary>
        public void Connect()
        {
            try
            {
                socketCriticalSection.Enter();

                if (socket == null)
                {
                    printDiag("Preparing connection");
                    try
                    {
                        socket = new TCPClient(new IPEndPoint(serverIP, serverPort), 1024);
                        socket.SocketStatusChange += this.SocketStatusChange;
                        serverConnectionState = ConnectionState.PendingConnection;
                        timer = new CTimer(this.Heartbeat, null, 3000, 3000);

                        CrestronInvoke.BeginInvoke(this.ProcessQueue, socket);
                    }
                    catch (Exception e)
                    {
                        ErrorLog.Notice("{0}: {1}", LogPrefix, e.Message);
                    }
                }
                else
                {
                    printDiag("Connection already present");
                }
            }
            finally
            {
                socketCriticalSection.Leave();
            }
        }

        /// <summary>
        /// Setting Disconnected here is what stops the worker loop and makes SocketStatusChange
        /// skip its reconnect.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                socketCriticalSection.Enter();

                if (socket != null)
                {
                    if (timer != null)
                    {
                        timer.Stop();
                        timer.Dispose();
                        timer = null;
                    }

                    socket.DisconnectFromServer();
                    serverConnectionState = ConnectionState.Disconnected;
                    // Commands queued or in flight go with the connection, so the next one starts
                    // with its logon.
                    msgToSend.Clear();
                    if (currentMessage != null)
                        currentMessage.IsComplete = true;
                    socket.Dispose();
                    socket = null;
                    printDiag("Disconnected");
                }
                else
                {
                    printDiag("Cannot disconnect - Not connected!");
                }
            }
            finally
            {
                socketCriticalSection.Leave();
            }
        }

        /// <summary>
        /// A 1.5 s heartbeat, so an idle connection requests the LCD text about every 1.5 s.
        /// Without a timer the flag still applies, and the period is chosen again at logon.
        /// </summary>
        public void AutoUpdateDisplayOn()
        {
            autoUpdateDisplay = true;
            if (timer != null)
            {
                timer.Reset(1500, 1500);
            }
        }

        /// <summary>
        /// With the display off, idle heartbeats send a date/time request every 10 s as a
        /// keep-alive.
        /// </summary>
        public void AutoUpdateDisplayOff()
        {
            autoUpdateDisplay = false;
            if (timer != null)
            {
                timer.Reset(10000, 10000);
            }
        }

        /// <summary>
        /// Plc heartbeat to maintain connection
        /// </summary>
        /// <param name="state"></param>
        private void Heartbeat(object state)
        {
            printDiag(string.Format("Heartbeat (state/update LCD): {0}/{1}", serverConnectionState, autoUpdateDisplay));

            // Counts heartbeats with a socket that is not connected. The fifth one (more than 4)
            // forces a fresh connect, so at 3 s periods that is about 15 s.
            if (socket != null && socket.ClientStatus != SocketStatus.SOCKET_STATUS_CONNECTED)
            {
                if (serverConnectionState != ConnectionState.PendingConnection)
                {
                    this.retryCount = this.retryCount + 1;
                    if (this.retryCount > 4)
                    {
                        this.printDiag("Connection retries exceeded - starting over...");
                        serverConnectionState = ConnectionState.PendingConnection;
                    }
                }
            }

            switch (serverConnectionState)
            {
                case ConnectionState.Disconnected:
                    this.printDiag("Error: Heartbeat on disconnected.  This should not happen");
                    break;
                // The counter is cleared here so login attempts start again from 1 once connected.
                case ConnectionState.PendingConnection:
                    this.retryCount = 0;
                    serverConnectionState = ConnectionState.ConnectionInProgress;
                    var connectionResult = this.socket.ConnectToServerAsync(this.ClientSocketConnect);
                    this.printDiag(string.Format("ConnectAsync returned: {0}", connectionResult));
                    break;
                case ConnectionState.ConnectionInProgress:
                    this.printDiag("Connection is taking longer than expected...");
                    break;
                case ConnectionState.ConnectedPreAuth:
                    // Counts login attempts, one per heartbeat: attempts 1 to 4 send a logon, and
                    // the fifth heartbeat drops the socket and reconnects. Any validly parsed
                    // message clears the counter.
                    ++this.retryCount;
                    if (this.retryCount <= 4)
                    {
                        this.printDiag("Attempting log in...");
                        var message = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildLogOn(this.serverUDL));
                        // The login is not flagged to wait for a response, so the state stays
                        // ConnectedPreAuth and the next heartbeat can try again. SendCount starts
                        // at the attempt number, so later attempts get fewer resends from the
                        // worker loop; for example, attempt 3 is sent with SendCount 4 and is never
                        // resent.
                        var loginMessage = new QueuedCommand { Kind = CommandKind.Login, SequenceNumber = this.stateSeqNo, WaitForResponse = false, Payload = message, IsComplete = false, SendCount = this.retryCount };
                        this.addTexecomMessageToQueue(loginMessage);
                    }
                    else
                    {
                        this.printDiag("Login retries exceeded - resetting connection (disconnect)");
                        serverConnectionState = ConnectionState.PendingConnection;
                        this.socket.DisconnectFromServer();
                    }
                    break;
                case ConnectionState.Idle:
                    // Zone state is requested on every idle heartbeat until one zone state
                    // response has been parsed. Only after that do LCD requests or keep-alives
                    // take over.
                    if (!zoneStateInitial)
                    {
                        this.printDiag("Heartbeat while idle - Initial ZoneStatus Request");
                        this.SendZoneStatusRequest(1, StatusDispatcher.GetMaxZoneId());
                    }
                    else if (autoUpdateDisplay)
                    {
                        this.printDiag("Heartbeat while idle - LCD Update");
                        this.SendLcdStatusRequest();
                    }
                    else
                    {
                        this.printDiag("Heartbeat while idle - Keepalive");
                        byte[] dateCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildGetDateTime());
                        var dateMessage = new QueuedCommand { Kind = CommandKind.DateMsg, SequenceNumber = this.stateSeqNo, WaitForResponse = true, Payload = dateCommand, IsComplete = false, SendCount = retryCount };
                        this.addTexecomMessageToQueue(dateMessage);
                    }
                    break;
                case ConnectionState.WaitingOnResponse:
                    this.printDiag("Ignoring heartbeat while waiting on response");
                    break;
                // Reached on the first heartbeat after the 10 s period set when the panel reported
                // a reset, so the logon sequence restarts.
                case ConnectionState.ModemResetting:
                    this.printDiag("Texecom should have reset - going back to logon");
                    this.resetPreAuthState();
                    break;
                default:
                    this.printDiag(string.Format("Error: Unhandled connection state {0}", this.serverConnectionState));
                    serverConnectionState = ConnectionState.PendingConnection;
                    this.socket.DisconnectFromServer();
                    break;
            }
        }

        /// <summary>
        /// Callback from the client connect code to make sure the socket is connected and configured correctly and set this
        /// object up to receive data
        /// </summary>
        /// <param name="client"></param>
        private void ClientSocketConnect(TCPClient client)
        {
            // The state is reset before the receive is armed, so the first incoming bytes are
            // parsed with sequence number 0 and an empty buffer.
            if (client.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED)
            {
                printDiag("Socket Connected - Starting Async Receiver");
                this.resetPreAuthState();
                this.socket.ReceiveDataAsync(this.Receive);
            }
            else
            {
                printDiag("Connect timeout: " + client.ClientStatus);
                // Left for the next heartbeat to retry the connect.
                serverConnectionState = ConnectionState.PendingConnection;
            }
        }

        /// <summary>
        /// Returns to pre-login state: buffered bytes are dropped, sequence numbers restart at 0,
        /// and zone state will be requested again after the next logon.
        /// </summary>
        private void resetPreAuthState()
        {
            this.printDiag("Resetting pre-Auth connection state");
            serverConnectionState = ConnectionState.ConnectedPreAuth;
            this.tcpBytes = 0;
            this.stateSeqNo = 0;
            this.retryCount = 0;
            this.zoneStateInitial = false;
            if (timer != null)
            {
                timer.Reset(3000, 3000);
            }
        }

        /// <summary>
        /// callback from the socket status code to setup the receive callback when the socket is finally connected
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="status"></param>
        private void SocketStatusChange(TCPClient socket, SocketStatus status)
        {
            var clientChangeEvent = ClientStatusChanged;
            if (clientChangeEvent != null)
            {
                clientChangeEvent((ushort)status);
            }

            // A status change in any state but Disconnected is taken as a remote drop, and the
            // heartbeat reconnects. A deliberate Disconnect sets Disconnected to avoid this.
            if ((status != SocketStatus.SOCKET_STATUS_CONNECTED) && (this.serverConnectionState != ConnectionState.Disconnected))
            {
                printDiag("Disconnected remotely - pending reconnection");
                serverConnectionState = ConnectionState.PendingConnection;

                if (timer != null)
                {
                    timer.Reset(3000, 3000);
                }
            }
        }

        public void RequestZoneState()
        {
            this.SendZoneStatusRequest(1, StatusDispatcher.GetMaxZoneId());
        }

        public void RequestLCDDisplay()
        {
            this.SendLcdStatusRequest();
        }

        public void VirtualKeyPress(ushort key)
        {
            this.SendKeyPress((TexecomKeyPress)key);
        }

        private void disconnect(bool idle)
        {
            if (idle)
            {
                serverConnectionState = ConnectionState.Disconnected;
            }
            else
            {
                serverConnectionState = ConnectionState.PendingConnection;
                if (timer != null)
                {
                    timer.Reset(10000, 3000);
                }
            }

            this.socket.DisconnectFromServer();
        }

        /// <summary>
        /// Sending is refused once the licence is no longer enabled. Any queued command is still
        /// treated as sent by the caller.
        /// </summary>
        private void sendMessage(byte[] msg, bool waitForResponse)
        {
            if (licenceHandler.IsEnabled())
            {
                if (waitForResponse && this.TexecomConnectedToTCPAndReadyForActions())
                {
                    // While waiting, heartbeats are ignored until Receive sets the state back to
                    // Idle, or the worker loop gives up on the command. Only a logged-on
                    // connection waits, so a command sent while connecting or logging on leaves
                    // that state to go on.
                    serverConnectionState = ConnectionState.WaitingOnResponse;
                }

                if (debugEnabled)
                {
                    DumpBytes("Sending:", msg, msg.Length);
                }

                this.socket.SendData(msg, msg.Length);
            }
            else
            {
                this.printDiag("Licence has expired - cannot process message");
            }
        }

        /// <summary>
        /// Main comms routine.  pulls messages off the socket and deligates processing them to the appropriate message type handler
        /// </summary>
        /// <param name="s"></param>
        /// <param name="recv"></param>
        private void Receive(TCPClient s, int recv)
        {
            if (recv == 0)
            {
                printDiag("Receive timeout (0 bytes)");
            }
            else
            {
                // When the new bytes would not fit, the partial message already buffered is
                // dropped. For example, 900 buffered + 200 received = 1100 > 1024, so only the 200
                // new bytes are kept.
                if (this.tcpBytes + recv > this.recvBuffer.Length)
                {
                    // the buffered bytes cannot complete a message that fits - discard them and start afresh
                    printDiag("Receive buffer overrun - discarding buffered data");
                    this.tcpBytes = 0;
                    recv = Math.Min(recv, this.recvBuffer.Length);
                }

                // add these bytes to our TCP level buffer
                Array.Copy(s.IncomingDataBuffer, 0, this.recvBuffer, this.tcpBytes, recv);
                this.tcpBytes += recv;
                printDiag(String.Format("Bytes Read: {0} => Buffer: {1}", recv, this.tcpBytes));

                if (debugEnabled)
                {
                    DumpBytes("Data Recieved: ", recvBuffer, recvBuffer.Length);
                }

                var packetIndex = 0;
                var foundMessage = true;

                while (foundMessage)
                {
                    TexecomProtocol.ParseResult verdict;
                    TexecomProtocol.MessageDirection commandOrResponse;
                    int msgCode;
                    int bytesConsumed;
                    byte[] payload;
                    verdict = TexecomProtocol.ParseMessage(this.recvBuffer, packetIndex, this.tcpBytes, this.stateSeqNo, out commandOrResponse, out msgCode, out bytesConsumed, out payload, debugEnabled);
                    // Byte 3 of the message just parsed, read before packetIndex advances; 0 when
                    // fewer bytes are buffered.
                    var foundSeqNumber = (packetIndex + 3 < this.tcpBytes) ? recvBuffer[packetIndex + 3] : (byte)0;

                    switch (verdict)
                    {
                        case TexecomProtocol.ParseResult.Ok:
                            {
                                packetIndex += bytesConsumed;
                                this.retryCount = 0;
                                switch (commandOrResponse)
                                {
                                    case TexecomProtocol.MessageDirection.Response:
                                        printDiag(string.Format("Received valid {0} msg - Seq No: {1}", (TexecomProtocol.CommandCode)msgCode, foundSeqNumber));
                                        var messageValid = this.parseResponseMessagePayload((TexecomProtocol.CommandCode)msgCode, payload);
                                        // Only a valid payload with the sequence number of the
                                        // command in flight completes it. Otherwise the worker
                                        // loop resends it after its wait times out.
                                        if (messageValid && (foundSeqNumber == this.currentMessage.SequenceNumber))
                                        {
                                            this.currentMessage.IsComplete = true;
                                            this.ResponseWaitTicks = 0;
                                            printDiag(String.Format("Msg Complete - SeQNo - {0}", this.currentMessage.SequenceNumber));
                                            this.QueueIntervalMs = 250;
                                        }
                                        else
                                        {
                                            if (foundSeqNumber != this.currentMessage.SequenceNumber)
                                            {
                                                this.printDiag("Sequence number mismatch");
                                            }
                                            else
                                            {
                                                this.printDiag("Response: NAK");
                                            }
                                        }
                                        // Any response after logon returns the connection to Idle,
                                        // whether or not it matched; a refused logon leaves it
                                        // waiting for the next logon attempt.
                                        if (this.serverConnectionState != ConnectionState.ConnectedPreAuth)
                                            this.serverConnectionState = ConnectionState.Idle;
                                        break;
                                    // Unsolicited events do not change the connection state or
                                    // complete the command in flight.
                                    case TexecomProtocol.MessageDirection.Unsolicited:
                                        printDiag(string.Format("Received valid unsolicited {0} msg", (TexecomProtocol.LogCategory)msgCode));
                                        this.parseUnsolicitedMessagePayload((TexecomProtocol.LogCategory)msgCode, payload);
                                        break;
                                    default:
                                        printDiag("Error: invalid msgType " + commandOrResponse);
                                        break;
                                }

                                // Stops once every buffered byte has been consumed; otherwise the
                                // next message in the buffer is parsed on the next pass.
                                if (packetIndex >= this.tcpBytes)
                                {
                                    // we have consumed everything end loop - make sure we empty the buffer
                                    this.tcpBytes = 0;
                                    foundMessage = false;
                                }
                                break;
                            }

                        case TexecomProtocol.ParseResult.Incomplete1:
                        case TexecomProtocol.ParseResult.Incomplete2:
                        case TexecomProtocol.ParseResult.Incomplete3:
                            // we have an incomplete message; slide what we have to the present of the buffer and stop processing.
                            // A coming packet should (but may not) complete the message - ensure you don't waste buffer space
                            // with bytes that have been successfully processed
                            Array.Copy(this.recvBuffer, packetIndex, this.recvBuffer, 0, this.tcpBytes - packetIndex);
                            // For example, tcpBytes 50 with packetIndex 30 moves the last 20 bytes
                            // to the front and leaves tcpBytes at 20.
                            this.tcpBytes -= packetIndex;
                            foundMessage = false;
                            break;
                        case TexecomProtocol.ParseResult.UnknownHeader1:
                        case TexecomProtocol.ParseResult.UnknownHeader2:
                        case TexecomProtocol.ParseResult.UnknownHeader3:
                        case TexecomProtocol.ParseResult.UnknownHeader4:
                            // our data is bollocks (e.g not formatted as we expect) - dump it all as something quite unexpected happened - inform the user
                            this.printDiag("Receiving unexpected input from the panel - it may not be configured correctly.");
                            if (debugEnabled)
                            {
                                DumpBytes("Received:", recvBuffer, this.tcpBytes);
                            }
                            this.tcpBytes = 0;
                            foundMessage = false;
                            break;
                        case TexecomProtocol.ParseResult.ModemResetting:
                            this.printDiag("Texecom COM is resetting...");
                            // The connection is left alone while the panel resets; the 10 s
                            // heartbeat then restarts the logon.
                            this.serverConnectionState = ConnectionState.ModemResetting;
                            if (this.timer != null)
                            {
                                this.timer.Reset(10000, 10000);
                            }
                            this.tcpBytes = 0;
                            foundMessage = false;
                            break;
                        default:
                            // What happened? we shouldn't have got to here - Dump the data and start looking afresh for a message
                            printDiag(String.Format("Message decode failed: {0}", verdict));
                            if (debugEnabled)
                            {
                                ErrorLog.Warn(String.Format("{0}: Message decode failed: {1}", LogPrefix, verdict));
                            }

                            if (debugEnabled)
                            {
                                DumpBytes("Received:", recvBuffer, this.tcpBytes);
                            }

                            this.tcpBytes = 0;
                            foundMessage = false;
                            break;
                    }
                }
            }

            // Receiving is re-armed only while connected and licensed. Otherwise no further data
            // is read until a new connect arms it again.
            if (s.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED && this.licenceHandler.IsEnabled())
            {
                s.ReceiveDataAsync(this.Receive);
            }
        }

        /// <summary>
        /// Method to pull individual packets of type messageType from buffer and pass them to the relevant handler
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="msgType"></param>
        /// <returns></returns>
        private bool parseResponseMessagePayload(TexecomProtocol.CommandCode msgType, byte[] buffer)
        {
            var result = false;

            switch (msgType)
            {
                case TexecomProtocol.CommandCode.LogOn:
                    // if this is the login message correctly formatted start polling and setup zone state
                    if (TexecomProtocol.IsAckLogOn(buffer))
                    {
                        // The poll period is chosen here because logon is the first point the
                        // connection is usable: 1.5 s with display updates, 10 s without.
                        if (this.timer != null)
                        {
                            if (!this.autoUpdateDisplay)
                            {
                                this.timer.Reset(10000, 10000);
                            }
                            else
                            {
                                this.timer.Reset(1500, 1500);
                            }
                        }

                        // Idle must be set before the subscribe command is queued, so heartbeats
                        // poll zone state instead of retrying the logon.
                        this.serverConnectionState = ConnectionState.Idle;

                        // send a command to subscribe to event messages from the panel
                        this.printDiag("Logon successful");
                        byte[] subscribeCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildSetEventMessages(TexecomProtocol.EventSubscription.All));
                        var texecomEventSubscribeMessage = new QueuedCommand { Kind = CommandKind.Subscribe, SequenceNumber = this.stateSeqNo, Payload = subscribeCommand, WaitForResponse = true, IsComplete = false, SendCount = 0 };
                        this.addTexecomMessageToQueue(texecomEventSubscribeMessage);
                        result = true;
                    }
                    else
                    {
                        // exceptional - we connected, sent a login but the login failed.  remote fail cos we may have been sent
                        // crap (i.e. a login response reported a failure) or the login was corrupt (i.e. the recieved login response could not be decrypted)
                        this.printDiag("Logon failed - check UDL password?");
                    }

                    break;

                case TexecomProtocol.CommandCode.GetZoneState:
                    // as for getLogonState - if the message is broken or the response is faulty fail gracefully
                    List<TexecomProtocol.ZoneStatusFlags> zoneStates = TexecomProtocol.ParseZoneFlags(buffer);
                    if (zoneStates != null)
                    {
                        // iterate over the response and use it to update the reported zone status, starting from zoneStatusReqStart
                        foreach (TexecomProtocol.ZoneStatusFlags s in zoneStates)
                        {
                            // Entries past the highest known zone are ignored. The request in
                            // Heartbeat starts at zone 1 and asks for that many zones.
                            if (this.zoneStatusReqStart <= StatusDispatcher.GetMaxZoneId())
                            {
                                StatusDispatcher.RaiseSecurityStatus(this.zoneStatusReqStart++, s);
                            }
                            else
                            {
                                printDiag(string.Format("Zone state overrun? Zone number {0}/{1}", this.zoneStatusReqStart, StatusDispatcher.GetMaxZoneId()));
                                break;
                            }
                        }

                        // Marks the first zone poll as done even if it covered only part of the
                        // zones.
                        this.zoneStateInitial = true;
                        this.serverConnectionState = ConnectionState.Idle;
                        result = true;
                    }
                    else
                    {
                        this.printDiag("Zone state request failed!");
                    }
                    break;

                case TexecomProtocol.CommandCode.GetDateTime:
                    // nothing to do here - we just want to make sure the connection is still open and the panel is playing along with our requests
                    this.serverConnectionState = ConnectionState.Idle;
                    result = true;
                    break;

                case TexecomProtocol.CommandCode.GetLcdDisplay:
                    // get the two lines from the panel and broadcast them for anyone who is interested
                    var lines = TexecomProtocol.ParseLcdDisplay(buffer);
                    if ((lines.Length == 2) && (lines[0] != null) && (lines[1] != null))
                    {
                        var lineOne = (SimplSharpString)lines[0];
                        var lineTwo = (SimplSharpString)lines[1];
                        this.printDiag("LCD Upper: " + lineOne);
                        this.printDiag("LCD Lower: " + lineTwo);

                        var lcDDisplayEvent = this.LCDDisplayUpdated;
                        if (lcDDisplayEvent != null)
                        {
                            lcDDisplayEvent(lineOne, lineTwo);
                        }
                    }
                    // Reported as successful even when the display text could not be split into
                    // two lines, so the command is not resent.
                    result = true;
                    break;

                case TexecomProtocol.CommandCode.ArmAreas:
                    if (!TexecomProtocol.IsAckArmAreas(buffer))
                    {
                        this.printDiag("Arm Area Command failed");
                        ErrorLog.Error("Arm area command failed to be implemented");
                    }
                    else
                    {
                        result = true;
                    }
                    this.printDiag(TexecomProtocol.IsAckArmAreas(buffer).ToString());
                    break;
                case TexecomProtocol.CommandCode.DisarmAreas:
                    if (!TexecomProtocol.IsAckDisarmAreas(buffer))
                    {
                        this.printDiag("Disarm Area Command failed");
                        ErrorLog.Error("Disarm area command failed to be implemented");
                    }
                    else
                    {
                        result = true;
                    }
                    this.printDiag(TexecomProtocol.IsAckDisarmAreas(buffer).ToString());
                    break;
                case TexecomProtocol.CommandCode.ResetAreas:
                    if (!TexecomProtocol.IsAckResetAreas(buffer))
                    {
                        this.printDiag("Reset Area Command failed");
                        ErrorLog.Error("Reset area command failed to be implemented");
                    }
                    else
                    {
                        result = true;
                    }
                    this.printDiag(TexecomProtocol.IsAckResetAreas(buffer).ToString());
                    break;
                case TexecomProtocol.CommandCode.OmitZone:
                    if (!TexecomProtocol.IsAckOmitZone(buffer))
                    {
                        this.printDiag("Omit Zone Command failed");
                        ErrorLog.Error("Omit Zone command failed to be implemented");
                    }
                    else
                    {
                        result = true;
                    }
                    this.printDiag(TexecomProtocol.IsAckOmitZone(buffer).ToString());
                    break;
                case TexecomProtocol.CommandCode.UnomitZone:
                    if (!TexecomProtocol.IsAckUnomitZone(buffer))
                    {
                        this.printDiag("Un-omit Zone Command failed");
                        ErrorLog.Error("Un-omit Zone command failed to be implemented");
                    }
                    else
                    {
                        result = true;
                    }
                    this.printDiag(TexecomProtocol.IsAckUnomitZone(buffer).ToString());
                    break;
                case TexecomProtocol.CommandCode.SendKeyPress:
                    if (!TexecomProtocol.IsAckSendKeyPress(buffer))
                    {
                        this.printDiag("Key press Command failed");
                        ErrorLog.Error("Key press Command failed to be implemented");
                    }
                    else
                    {
                        result = true;
                    }
                    this.printDiag(TexecomProtocol.IsAckSendKeyPress(buffer).ToString());
                    break;
                case TexecomProtocol.CommandCode.SetEventMessages:
                    if (!TexecomProtocol.IsAckSetEventMessages(buffer))
                    {
                        this.printDiag("Set Event Command failed");
                        ErrorLog.Error("Set Event command failed to be implemented");
                    }
                    else
                    {
                        result = true;
                    }
                    this.printDiag(TexecomProtocol.IsAckSetEventMessages(buffer).ToString());
                    break;
            }

            return result;
        }

        /// <summary>
        /// parse the payload and publish the changes for state monitor events
        /// </summary>
        /// <param name="msgId"></param>
        /// <param name="buffer"></param>
        private void parseUnsolicitedMessagePayload(TexecomProtocol.LogCategory msgId, byte[] buffer)
        {
            // Both events need two bytes, a number and a state; shorter payloads are dropped
            // before indexing.
            if (buffer == null || buffer.Length < 2)
            {
                this.printDiag("Unsolicited message payload too short - ignored");
                return;
            }

            switch (msgId)
            {
                case TexecomProtocol.LogCategory.Zone:
                    // unpack and set new zone state
                    var zoneNo = buffer[0];
                    var zoneState = (TexecomProtocol.ZoneStatusFlags)buffer[1];
                    StatusDispatcher.RaiseSecurityStatus(zoneNo, zoneState);
                    this.printDiag("Zone: " + zoneNo + " changed to: " + zoneState);
                    break;

                case TexecomProtocol.LogCategory.Area:
                    // unpack and set new area state
                    var areaNo = buffer[0];
                    var areaState = (TexecomProtocol.AreaState)(buffer[1]);
                    StatusDispatcher.RaisePanelStatus(areaNo, areaState);
                    this.printDiag("Area: " + areaNo + " changed to: " + buffer[1]);
                    break;
            }
        }

        /// <summary>
        /// The ClientMessage event fires for every diagnostic even when debug output is off, and
        /// carries 1 only while Idle or WaitingOnResponse.
        /// </summary>
        private void printDiag(string msg)
        {
            if (debugEnabled)
            {
                CrestronConsole.PrintLine("Texecom Diag: " + msg);
            }

            var msgEvent = ClientMessage;
            if (msgEvent != null)
            {
                msgEvent(new SimplSharpString(msg), this.TexecomConnectedToTCPAndReadyForActions() ? (ushort)1 : (ushort)0);
            }
        }

        private bool TexecomConnectedToTCPAndReadyForActions()
        {
            return (this.serverConnectionState == ConnectionState.Idle) || (this.serverConnectionState == ConnectionState.WaitingOnResponse);
        }

        /// <summary>
        /// Request the current LCD display text from the panel
        /// </summary>
        internal void SendLcdStatusRequest()
        {
            // build the request and shove in our queue
            byte[] lcdDisplayRequest = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildGetLcdDisplay());
            var lcdMessage = new QueuedCommand { Kind = CommandKind.LcdStatusReq, SequenceNumber = this.stateSeqNo, WaitForResponse = true, Payload = lcdDisplayRequest, IsComplete = false, SendCount = 0 };
            this.addTexecomMessageToQueue(lcdMessage);
        }

        /// <summary>
        /// An unknown operation throws before anything is queued, so no sequence number is used.
        /// </summary>
        internal void SendAreaCommand(int areaNumber, TexecomAreaCommand operation)
        {
            byte[] areaCommand;

            switch (operation)
            {
                case TexecomAreaCommand.DoFullArm:
                case TexecomAreaCommand.DoPartArm1:
                case TexecomAreaCommand.DoPartArm2:
                case TexecomAreaCommand.DoPartArm3:
                    areaCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildAreaCommand(areaNumber, operation));
                    break;
                case TexecomAreaCommand.DoDisarm:
                    areaCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildDisarmAreas(areaNumber));
                    break;
                case TexecomAreaCommand.DoReset:
                    areaCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildResetAreas(areaNumber));
                    break;
                default:
                    throw new ArgumentException("The Area command option is invalid");
            }

            var areaMessage = new QueuedCommand { Kind = CommandKind.AreaCommand, SequenceNumber = this.stateSeqNo, AreaCommand = operation, AreaId = areaNumber, WaitForResponse = true, Payload = areaCommand, IsComplete = false, SendCount = 0 };
            this.addTexecomMessageToQueue(areaMessage);
        }

        public void OmitZone(int zone)
        {
            byte[] zoneOmitCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildOmitZone(zone));
            var zoneOmitMessage = new QueuedCommand { Kind = CommandKind.OmitZone, SequenceNumber = this.stateSeqNo, ZoneId = zone, WaitForResponse = true, Payload = zoneOmitCommand, IsComplete = false, SendCount = 0 };
            this.addTexecomMessageToQueue(zoneOmitMessage);
        }

        public void UnomitZone(int zone)
        {
            byte[] zoneOmitCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildUnomitZone(zone));
            var zoneOmitMessage = new QueuedCommand { Kind = CommandKind.UnomitZone, SequenceNumber = this.stateSeqNo, ZoneId = zone, WaitForResponse = true, Payload = zoneOmitCommand, IsComplete = false, SendCount = 0 };
            this.addTexecomMessageToQueue(zoneOmitMessage);
        }

        internal void SendZoneStatusRequest(int startZone, int numberOfZones)
        {
            // A count below 1 sends nothing and leaves zoneStatusReqStart unchanged.
            if (numberOfZones >= 1)
            {
                // setup the state variable so we know where we are.  We can make multiple requests for blocks of zone numbers
                this.zoneStatusReqStart = startZone;

                // build the request and shove in our queue
                byte[] zoneStatusCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildGetZoneState(this.zoneStatusReqStart, numberOfZones));
                var zoneStatusMessage = new QueuedCommand { Kind = CommandKind.ZoneStatusReq, SequenceNumber = this.stateSeqNo, WaitForResponse = true, Payload = zoneStatusCommand, IsComplete = false, SendCount = 0 };
                this.addTexecomMessageToQueue(zoneStatusMessage);

                if (this.debugEnabled)
                {
                    this.DumpBytes("ZoneStatusMsg:", zoneStatusCommand, zoneStatusCommand.Length);
                }
            }
        }

        /// <summary>
        /// Debug routine to dump an outgoing or incoming message to the diag console
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        /// <param name="len"></param>
        private void DumpBytes(String msg, byte[] data, int len)
        {
            CrestronConsole.Print(msg);
            for (int i = 0; i < len; ++i)
            {
                CrestronConsole.Print(" [0x{0:X02}]", data[i]);
            }
            CrestronConsole.PrintLine("");
        }

        /// <summary>
        /// Command to send a keypad press to the panel - Key press seqNo is expected to act in the same way as a physical key
        /// press would i.e. the panel will send an unsolicited message notifying us of the change in zone - This is assumed (at the moment)
        /// and no other differences between a simulated versus a real keypress are allowed for
        /// </summary>
        /// <param name="keyPress"></param>
        internal void SendKeyPress(TexecomKeyPress keyPress)
        {
            byte[] keyPressCommand = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, this.stateSeqNo, TexecomProtocol.BuildKeyPress(keyPress));
            var keyPressMessage = new QueuedCommand { Kind = CommandKind.Keypad, WaitForResponse = true, SequenceNumber = this.stateSeqNo, Payload = keyPressCommand, IsComplete = false, SendCount = 0 };
            this.addTexecomMessageToQueue(keyPressMessage);
        }

        /// <summary>
        /// submit a command to be sent to the panel - The command will be queued up en-route to the panel
        /// </summary>
        private void addTexecomMessageToQueue(QueuedCommand message)
        {
            if (licenceHandler.IsEnabled())
            {
                try
                {
                    queueCriticalSection.Enter();
                    foreach (QueuedCommand Msg in msgToSend)
                    {
                        if (Msg.Supersedes(message))
                        {
                            this.printDiag("Ignoring command, already in queue");
                            return;
                        }
                    }
                }
                finally
                {
                    queueCriticalSection.Leave();
                }

                if (msgToSend.IsFull)
                {
                    printDiag(String.Format("Queue full, can't add message: {0} - SeQ No - {1}", message.Kind, message.SequenceNumber));
                }
                else
                {
                    printDiag(String.Format("Enqueuing message: {0} - SeQ No - {1}", message.Kind, message.SequenceNumber));
                    msgToSend.Enqueue(message);
                    // For example, 255 + 1 = 256, masked to 0.
                    this.stateSeqNo = (byte)((this.stateSeqNo + 1) & 0xFF);
                }
            }
            else
            {
                this.printDiag("Trial period has expired - cannot process message");
            }
        }

        /// <summary>
        /// Worker loop for the socket given as state: each pass either sends the next command once
        /// the previous one is complete, resends after 10 ticks without a response, or counts one
        /// tick. It then sleeps the interval.
        /// </summary>
        private void ProcessQueue(Object state)
        {
            this.printDiag("Starting Texecom Queue Handler ");
            var intervalMs = this.QueueIntervalMs;

            while (this.serverConnectionState != ConnectionState.Disconnected && state == this.socket)
            {
                // Only one command is in flight; the next is dequeued only after the current one
                // completes or runs out of retries. The dequeue holds the queue lock against
                // addTexecomMessageToQueue and does not block, so an empty queue still lets the
                // loop see a Disconnect.
                QueuedCommand msg = null;
                try
                {
                    queueCriticalSection.Enter();
                    if (this.currentMessage == null || (this.currentMessage.IsComplete))
                        msgToSend.TryToDequeue(out msg);
                }
                finally
                {
                    queueCriticalSection.Leave();
                }
                if (this.currentMessage == null || (this.currentMessage.IsComplete))
                {
                    if (msg != null)
                    {
                        printDiag(String.Format("Dequeuing message: {0} - Seq No - {1} ", msg.Kind, msg.SequenceNumber));
                        // Stored before sending, so a fast reply is matched against this command.
                        this.currentMessage = msg;
                        this.sendMessage(msg.Payload, msg.WaitForResponse);
                        // SendCount counts transmissions of this command: 1 after the first send.
                        // Resends happen while it is below 3, so a command that starts at 0 is sent
                        // at most three times.
                        this.currentMessage.SendCount += 1;
                    }
                }
                else if (this.ResponseWaitTicks >= 10)
                {
                    this.ResponseWaitTicks = 0;
                    if (this.currentMessage.SendCount < 3)
                    {
                        this.printDiag(String.Format("retrying message: {0} - retries - {1}", this.currentMessage.Kind, this.currentMessage.SendCount));
                        this.sendMessage(this.currentMessage.Payload, this.currentMessage.WaitForResponse);
                        this.currentMessage.SendCount += 1;
                    }
                    else
                    {
                        this.printDiag("Command retries exceeded");
                        ErrorLog.Notice("retries exceeded for command {0}", this.currentMessage.Kind);
                        // Marked complete so the loop moves on; the command is dropped without
                        // further notice to the caller, and heartbeats stop waiting on it.
                        this.currentMessage.IsComplete = true;
                        if (this.serverConnectionState == ConnectionState.WaitingOnResponse)
                            this.serverConnectionState = ConnectionState.Idle;
                    }
                }
                else
                {
                    this.ResponseWaitTicks++;
                }
                CrestronEnvironment.Sleep(intervalMs);
            }
        }

        /// <summary>
        /// Disconnects, which releases the socket and timer and stops the worker loop, then releases
        /// the licence monitor.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
            if(licenceHandler!=null)
            {
                licenceHandler.Dispose();
                licenceHandler = null;
            }
        }
    }
}
