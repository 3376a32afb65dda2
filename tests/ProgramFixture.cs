using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using Example;
using PanelStandIn;
using syneRio;
using Xunit;
using Zenvatix.SimplSharp.TexecomConnect;

namespace Tests
{
    internal static class ProcessorFolder
    {
        /// <summary>Each test run starts with an empty processor file system, so its trial starts here.</summary>
        [ModuleInitializer]
        internal static void UseFreshFolder()
        {
            Environment.SetEnvironmentVariable("CRESTRON_ROOT", New());
        }

        public static string New()
        {
            string path = Path.Combine(Path.GetTempPath(), "crestron-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static void WriteTrialStart(string root, DateTime start)
        {
            Directory.CreateDirectory(Path.Combine(root, "NVRAM"));
            // The round-trip "o" format writes the full date, time and UTC marker.
            File.WriteAllText(Path.Combine(root, "NVRAM", LicenceManager.TrialFileName), start.ToString("o"));
        }
    }

    /// <summary>
    /// Every class in the Program collection shares one ProgramFixture, and xUnit runs those
    /// classes one after another, as the shared manager and log need.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }

    /// <summary>
    /// One program as the control system runs it: manager module 001, zone modules 1 to 4 and area
    /// module 1, against the panel stand-in (4 zones, 2 areas, zone 3 active and zone 4 tampered
    /// before the connect).
    /// </summary>
    public sealed class ProgramFixture
    {
        public const string Password = "1234";
        public const string WrongKey = "WRONG-OFFLINE-KEY";
        public readonly Panel Panel = new Panel(Password, 4, 2);
        public readonly Dictionary<string, SplusObject> Modules;
        /// <summary>
        /// Each entry holds the instance, signal and value text. Mark is an index into this list,
        /// and every access holds its lock.
        /// </summary>
        private readonly List<string[]> log = new List<string[]>();
        private int connectedPort;
        private string connectedPassword;

        public ProgramFixture()
        {
            Panel.Start(0);
            // Zone states are set before the program starts, so the first poll already finds zone
            // 3 at 1 and zone 4 at 2.
            Panel.SetZone(3, 1);
            Panel.SetZone(4, 2);
            Modules = ControlSystem.Start("127.0.0.1", (ushort)Panel.Port, Password, WrongKey, "001",
                new ushort[] { 1, 2, 3, 4 }, new ushort[] { 1 }, new string[0], Record);
            Push("manager", "CONNECT", 1);
            connectedPort = Panel.Port;
            connectedPassword = Password;
            // Waits up to 40 s for that poll, so tests can later check it with a timeout of 0.
            Assert.True(WaitFor(0, "zone4", "TAMPERED", "1", 40000), "first zone poll");
        }

        public TexecomConnectManager Manager
        {
            // Reads the manager object out of the manager module's non-public instance field on
            // every access.
            get { return (TexecomConnectManager)Modules["manager"].GetType().GetField("G_TEXE", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Modules["manager"]); }
        }

        public int Mark
        {
            get { lock (log) return log.Count; }
        }

        private void Record(string instance, string signal, object value)
        {
            lock (log)
            {
                log.Add(new[] { instance, signal, Convert.ToString(value) });
                // Wakes every WaitFor blocked on the log so it can check the new entry.
                Monitor.PulseAll(log);
            }
        }

        public void Push(string instance, string signal, ushort? level = null)
        {
            ControlSystem.Drive(Modules[instance], signal, level);
        }

        public ushort Output(string instance, string signal)
        {
            return Modules[instance].FindSignal<DigitalOutput>(signal).Value;
        }

        /// <summary>
        /// The condition is always checked at least once, even with a timeout of 0, and then every
        /// 50 ms.
        /// </summary>
        public static bool Eventually(Func<bool> condition, int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>Waits for an output change, logged at or after mark, whose value matches.</summary>
        public bool WaitFor(int mark, string instance, string signal, Func<string, bool> match, int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (log)
            {
                for (int i = mark; ; i++)
                {
                    while (i >= log.Count)
                    {
                        int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                        // Monitor.Wait releases the lock while waiting. If it times out but an
                        // entry still arrived, that entry is checked before giving up. Example:
                        // mark 5 with 7 entries checks entries 5 and 6, then waits for entry 7.
                        if (left <= 0 || !Monitor.Wait(log, left) && i >= log.Count)
                            return false;
                    }
                    string[] entry = log[i];
                    // The signal is compared in the form ControlSystem.SignalName gives, so
                    // callers pass plain names.
                    if (entry[0] == instance && entry[1] == ControlSystem.SignalName(signal) && match(entry[2]))
                        return true;
                }
            }
        }

        public bool WaitFor(int mark, string instance, string signal, string value, int timeoutMs)
        {
            return WaitFor(mark, instance, signal, v => v == value, timeoutMs);
        }

        public bool WaitForDiagnostic(int mark, string text, int timeoutMs)
        {
            return WaitFor(mark, "manager", "DIAGNOSTICS$", v => v.Contains(text), timeoutMs);
        }

        /// <summary>Points the manager at another panel (CONNECT low, Initialise, CONNECT high).</summary>
        public int ConnectTo(int port, string password)
        {
            Push("manager", "CONNECT", 0);
            // Returned to the caller so its waits skip everything logged before the switch.
            int mark = Mark;
            // Every switch reuses the wrong offline key, so the program keeps depending on its
            // trial.
            Manager.Initialise(new SimplSharpString("127.0.0.1"), (ushort)port, new SimplSharpString(password), new SimplSharpString(WrongKey));
            Push("manager", "CONNECT", 1);
            connectedPort = port;
            connectedPassword = password;
            return mark;
        }

        public void Disconnected()
        {
            connectedPort = 0;
        }

        /// <summary>Back to the panel stand-in, logged on and polled, unless already there.</summary>
        public void UseRealPanel()
        {
            if (connectedPort == Panel.Port && connectedPassword == Password)
                return;
            int mark = ConnectTo(Panel.Port, Password);
            // Waits for a zone poll as well as the logon, so tests start from current zone states.
            Assert.True(WaitForDiagnostic(mark, "Received valid GetZoneState", 40000), "logon and poll");
        }

        /// <summary>Runs the example program in a child process with its own processor folder.</summary>
        public static Process StartExample(string root, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            // Gives the child its own CRESTRON_ROOT, so its trial file stays apart from the
            // fixture's.
            info.Environment["CRESTRON_ROOT"] = root;
            return Process.Start(info);
        }

        /// <summary>Reads a child's standard output until a line contains text.</summary>
        public static bool WaitForLine(Process process, string text, int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < deadline)
            {
                var line = process.StandardOutput.ReadLineAsync();
                // A null line means the child closed its output, so there is nothing more to wait
                // for.
                if (!line.Wait(deadline - DateTime.UtcNow) || line.Result == null)
                    return false;
                if (line.Result.Contains(text))
                    return true;
            }
            return false;
        }
    }

    /// <summary>A panel played by the test itself on a loopback listener, for replies the panel
    /// stand-in does not give.</summary>
    public sealed class FakePanel : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free loopback port, read back into Port.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private TcpClient client;

        public FakePanel()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public int Port { get; private set; }

        public void Accept()
        {
            var accepted = listener.AcceptTcpClientAsync();
            Assert.True(accepted.Wait(20000), "manager connects");
            client = accepted.Result;
        }

        /// <summary>The next command frame, or null when none comes in time.</summary>
        public byte[] ReadFrame(int timeoutMs = 20000)
        {
            client.GetStream().ReadTimeout = timeoutMs;
            var head = new byte[3];
            try
            {
                // Byte 2 of the header is the whole frame length, header included: a value of 9
                // means 6 more bytes after these 3.
                Read(head, 0, 3);
                var frame = new byte[head[2]];
                Array.Copy(head, frame, 3);
                Read(frame, 3, frame.Length - 3);
                return frame;
            }
            catch (IOException)
            {
                // A read timeout and a closed socket both end as an IOException, reported as null.
                return null;
            }
        }

        private void Read(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = client.GetStream().Read(buffer, offset, count);
                // Zero bytes means the peer closed the socket; throwing turns that into the null
                // result of ReadFrame.
                if (read == 0) throw new IOException("closed");
                offset += read;
                count -= read;
            }
        }

        public static byte[] Reply(byte[] command, params byte[] body)
        {
            var payload = new byte[body.Length + 1];
            // The reply's payload starts with the command's byte 4, and the frame takes byte 3
            // from the command.
            payload[0] = command[4];
            body.CopyTo(payload, 1);
            return TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Response, command[3], payload);
        }

        public void Send(byte[] bytes)
        {
            client.GetStream().Write(bytes, 0, bytes.Length);
        }

        public void Drop()
        {
            // Closes only the client connection; the listener stays open, so the manager's retry
            // can be accepted.
            client.Dispose();
        }

        public void Dispose()
        {
            if (client != null) client.Dispose();
            listener.Stop();
        }
    }
}
