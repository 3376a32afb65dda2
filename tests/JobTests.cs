using System;
using System.IO;
using System.Linq;
using System.Threading;
using syneRio;
using Xunit;

namespace Tests
{
    /// <summary>One test a job, through the modules as the control system joins them.</summary>
    [Collection("Program")]
    public class JobTests
    {
        private readonly ProgramFixture fx;

        public JobTests(ProgramFixture fx)
        {
            this.fx = fx;
            // Reconnects only when an earlier test left the manager on another port or password,
            // as the wrong-password and disconnect tests do.
            fx.UseRealPanel();
        }

        [Fact]
        public void StartUp_SetsLicenceKeyVerified()
        {
            // A timeout of 0 only scans what is already logged, from the first entry. That is
            // enough here because the fixture's constructor already waited for the first zone
            // poll.
            Assert.True(fx.WaitFor(0, "manager", "LICENCEKEYVERIFIED", "1", 0));
        }

        [Fact]
        public void Manager003_ConnectsAtStartWhenConnectAndDebugAreHigh()
        {
            // An empty --areas value registers no area module. CONNECT and DEBUG start high, so
            // the test sends nothing and the child must log on from its start-up levels alone.
            using (var process = ProgramFixture.StartExample(ProcessorFolder.New(), "--port", fx.Panel.Port.ToString(), "--password", ProgramFixture.Password,
                "--manager", "003", "--zones", "1", "--areas", "", "--high", "manager.CONNECT,manager.DEBUG"))
            {
                try
                {
                    Assert.True(ProgramFixture.WaitForLine(process, "Texecom Diag: ", 10000));
                    Assert.True(ProgramFixture.WaitForLine(process, "manager.LOGGEDIN = 1", 20000));
                }
                finally
                {
                    process.Kill();
                }
            }
        }

        [Fact]
        public void Connect_LogsOnAndFollowsTheSocketStatus()
        {
            Assert.True(fx.WaitFor(0, "manager", "CONNECTIONSTATUS#", "2", 0));
            Assert.True(fx.WaitForDiagnostic(0, "Logon successful", 0));
            Assert.True(fx.WaitForDiagnostic(0, "Received valid SetEventMessages", 0));
            Assert.True(fx.WaitFor(0, "manager", "LOGGEDIN", "1", 0));
        }

        [Fact]
        public void Connect_ReportsAWrongPasswordAndStaysLoggedOut()
        {
            // Marks before the reconnect so the earlier successful logon in the log is not
            // counted. The wrong password leaves the fixture pointed elsewhere until the next
            // constructor reconnects.
            int mark = fx.ConnectTo(fx.Panel.Port, "9999");
            Assert.True(fx.WaitForDiagnostic(mark, "Logon failed - check UDL password?", 15000));
            Assert.True(fx.WaitForDiagnostic(mark, "Attempting log in...", 5000));
            // The False check waits the full 3 seconds, showing LOGGEDIN never rose during that
            // window.
            Assert.False(fx.WaitFor(mark, "manager", "LOGGEDIN", "1", 3000));
            Assert.Equal(0, fx.Output("manager", "LOGGEDIN"));
        }

        [Fact]
        public void Disconnect_DropsTheConnection()
        {
            int mark = fx.Mark;
            fx.Push("manager", "CONNECT", 0);
            // Clears the fixture's port so the next test's UseRealPanel reconnects instead of
            // assuming the manager is still logged on.
            fx.Disconnected();
            Assert.True(fx.WaitForDiagnostic(mark, "Disconnected", 2000));
            Assert.True(fx.WaitFor(mark, "manager", "CONNECTIONSTATUS#", "5", 2000));
            Assert.Equal(0, fx.Output("manager", "LOGGEDIN"));
        }

        [Fact]
        public void ZonePoll_FirstPollReachesEveryZoneModule()
        {
            // Only area 1 is registered, so the poll must still cover zones 1 to 4.
            Assert.True(fx.WaitFor(0, "zone3", "ACTIVE", "1", 0));
            Assert.True(fx.WaitFor(0, "zone4", "TAMPERED", "1", 0));
        }

        [Fact]
        public void ZonePoll_RequestZoneStateAsksThePanel()
        {
            int mark = fx.Mark;
            fx.Push("manager", "REQUESTZONESTATE");
            Assert.True(fx.WaitForDiagnostic(mark, "Received valid GetZoneState", 5000));
        }

        [Fact]
        public void Lcd_RequestShowsThePanelsTwoLines()
        {
            int mark = fx.Mark;
            fx.Push("manager", "REQUESTLCDDISPLAY");
            Assert.True(fx.WaitFor(mark, "manager", "LCDLINE1$", v => v.StartsWith("Area 1 "), 5000));
            Assert.True(fx.WaitFor(mark, "manager", "LCDLINE2$", v => v.Length == 16, 1000));
        }

        [Fact]
        public void AutoLcd_RefreshesWhileHighAndKeepsAliveWhenLow()
        {
            int mark = fx.Mark;
            fx.Push("manager", "AUTOUPDATELCDDISPLAY", 1);
            try
            {
                Assert.True(fx.WaitFor(mark, "manager", "LCDLINE1$", v => true, 5000));
                // This second mark is taken after the first refresh, so the next wait needs a new
                // LCDLINE1$ change and one refresh cannot satisfy both.
                int second = fx.Mark;
                Assert.True(fx.WaitFor(second, "manager", "LCDLINE1$", v => true, 5000));
            }
            finally
            {
                fx.Push("manager", "AUTOUPDATELCDDISPLAY", 0);
            }
            int low = fx.Mark;
            // Once the signal is low, an idle heartbeat must arrive within 13 seconds and be
            // followed by a date and time read.
            Assert.True(fx.WaitForDiagnostic(low, "Heartbeat while idle - Keepalive", 13000));
            Assert.True(fx.WaitForDiagnostic(low, "Received valid GetDateTime", 2000));
        }

        [Fact]
        public void Keypad_SendsTheKeyCodes()
        {
            foreach (string key in new[] { "VKP_1", "VKP_0" })
            {
                int mark = fx.Mark;
                fx.Push("manager", key);
                Assert.True(fx.WaitForDiagnostic(mark, "Received valid SendKeyPress", 10000), key);
            }
            int lcd = fx.Mark;
            fx.Push("manager", "REQUESTLCDDISPLAY");
            Assert.True(fx.WaitFor(lcd, "manager", "LCDLINE2$", v => v.TrimEnd().EndsWith("10"), 10000));
        }

        [Fact]
        public void Debug_PrintsDiagnosticsOnlyWhileHigh()
        {
            var console = new StringWriter();
            // Both writing and reading go through the synchronized wrapper, which serialises its
            // calls on itself. The lock in printed therefore keeps the StringWriter from being
            // read mid-write.
            TextWriter original = Console.Out, synchronized = TextWriter.Synchronized(console);
            Func<string> printed = () => { lock (synchronized) return console.ToString(); };
            Console.SetOut(synchronized);
            try
            {
                fx.Push("manager", "DEBUG", 1);
                fx.Push("manager", "REQUESTLCDDISPLAY");
                Assert.True(ProgramFixture.Eventually(() => printed().Contains("Sending: [0x74] [0x43] [0x06]"), 10000));
                Assert.Contains("Texecom Diag: Enqueuing message: LcdStatusReq", printed());
                fx.Push("manager", "DEBUG", 0);
                // Gives console writes already under way time to finish before the buffer is
                // cleared, so leftovers from the high period cannot fail the check below.
                Thread.Sleep(500);
                lock (synchronized) console.GetStringBuilder().Clear();
                int mark = fx.Mark;
                fx.Push("manager", "REQUESTLCDDISPLAY");
                // The diagnostic still reaches DIAGNOSTICS$ while DEBUG is low; only the console
                // printing stops.
                Assert.True(fx.WaitForDiagnostic(mark, "Received valid GetLcdDisplay", 10000));
                Assert.DoesNotContain("Texecom Diag", printed());
            }
            finally
            {
                // Restores the real console even on failure, since Console.Out is process wide and
                // every test shares it.
                Console.SetOut(original);
            }
        }

        [Fact]
        public void PanelEvents_ReachZoneAndAreaModules()
        {
            int mark = fx.Mark;
            fx.Panel.SetZone(2, 1);
            fx.Panel.SetArea(1, 5);
            Assert.True(fx.WaitFor(mark, "zone2", "ACTIVE", "1", 5000));
            Assert.True(fx.WaitFor(mark, "area1", "AREAINALARM", "1", 5000));
            // Returns zone 2 and area 1 to state 0 so later tests start from there.
            fx.Panel.SetZone(2, 0);
            fx.Panel.SetArea(1, 0);
        }

        [Fact]
        public void LicenceGate_TrialLetsCommandsThroughDespiteAWrongOfflineKey()
        {
            // The fixture's fresh processor folder gives an active trial, so the wrong offline key
            // set at start-up does not block the LCD request.
            Assert.True(LicenceManager.GetInstance().IsTrialActive());
            int mark = fx.Mark;
            fx.Push("manager", "REQUESTLCDDISPLAY");
            Assert.True(fx.WaitForDiagnostic(mark, "Enqueuing message: LcdStatusReq", 2000));
        }

        [Fact]
        public void LicenceGate_ExpiredTrialRefusesCommandsAndIsNotRenewedByARestart()
        {
            string root = ProcessorFolder.New();
            // Writes a trial start one day past the full trial length into the child's own folder,
            // so only that child sees an expired trial.
            ProcessorFolder.WriteTrialStart(root, DateTime.UtcNow.AddDays(-LicenceManager.TrialDays - 1));
            string record = File.ReadAllText(Path.Combine(root, "NVRAM", LicenceManager.TrialFileName));
            using (var process = ProgramFixture.StartExample(root, "--port", fx.Panel.Port.ToString(), "--key", ProgramFixture.WrongKey, "--zones", "", "--areas", ""))
            {
                try
                {
                    // The child still reports LICENCEKEYVERIFIED as 1, so that output alone does
                    // not mean the key was accepted.
                    Assert.True(ProgramFixture.WaitForLine(process, "manager.LICENCEKEYVERIFIED = 1", 10000));
                    process.StandardInput.WriteLine("manager REQUESTLCDDISPLAY");
                    process.StandardInput.Flush();
                    Assert.True(ProgramFixture.WaitForLine(process, "Trial period has expired - cannot process message", 10000));
                }
                finally
                {
                    process.Kill();
                }
            }
            // The file must be unchanged, showing the restart kept the recorded start instead of
            // beginning a new trial.
            Assert.Equal(record, File.ReadAllText(Path.Combine(root, "NVRAM", LicenceManager.TrialFileName)));
        }

        [Fact]
        public void CommunicatorReset_LogsOnAgain()
        {
            int mark = fx.Mark;
            fx.Panel.ResetCommunicator();
            Assert.True(fx.WaitForDiagnostic(mark, "Texecom COM is resetting...", 3000));
            Assert.True(fx.WaitForDiagnostic(mark, "Logon successful", 20000));
        }

        [Fact]
        public void Zone_OmitAndUnomit()
        {
            int mark = fx.Mark;
            fx.Push("zone3", "OMIT_ZONE");
            Assert.True(fx.WaitFor(mark, "zone3", "MANUALBYPASS", "1", 5000));
            Assert.Equal(32, fx.Panel.ZoneState(3) & 32);
            fx.Push("zone3", "UNOMIT_ZONE");
            Assert.True(fx.WaitFor(mark, "zone3", "MANUALBYPASS", "0", 5000));
            Assert.Equal(0, fx.Panel.ZoneState(3) & 32);
        }

        [Fact]
        public void Zone_OutputsFollowTheZoneState()
        {
            string[] outputs = { "SECURE", "ACTIVE", "TAMPERED", "SHORT", "FAULT", "FAILEDTEST", "ALARMED", "MANUALBYPASS", "AUTOBYPASS", "MASKED" };
            // Active with bits 2, 4 and 6, then tampered with bits 3, 5 and 7.
            byte[] states = { 0x55, 0xAA };
            // Traced through: 0x55 has low bits 01, so ACTIVE, plus bits 2, 4 and 6 for FAULT,
            // ALARMED and AUTOBYPASS. 0xAA has low bits 10, so TAMPERED, plus bits 3, 5 and 7 for
            // FAILEDTEST, MANUALBYPASS and MASKED.
            ushort[][] expected = { new ushort[] { 0, 1, 0, 0, 1, 0, 1, 0, 1, 0 }, new ushort[] { 0, 0, 1, 0, 0, 1, 0, 1, 0, 1 } };
            for (int s = 0; s < states.Length; s++)
            {
                fx.Panel.SetZone(1, states[s]);
                Assert.True(ProgramFixture.Eventually(() => outputs.Select(o => fx.Output("zone1", o)).SequenceEqual(expected[s]), 5000), states[s].ToString());
            }
            fx.Panel.SetZone(1, 0);
        }

        [Fact]
        public void Area_EachCommandReachesThePanel()
        {
            var steps = new[]
            {
                Tuple.Create("FULLARM", 3, "AREAARMED"), Tuple.Create("DISARM", 0, "DISARMED"),
                Tuple.Create("PARTARM1", 4, "AREAPARTARMED"), Tuple.Create("DISARM", 0, "DISARMED"),
                Tuple.Create("PARTARM2", 4, "AREAPARTARMED"), Tuple.Create("DISARM", 0, "DISARMED"),
                Tuple.Create("PARTARM3", 4, "AREAPARTARMED"), Tuple.Create("DISARM", 0, "DISARMED"),
            };
            fx.Panel.SetArea(1, 0);
            foreach (var step in steps)
            {
                int mark = fx.Mark;
                fx.Push("area1", step.Item1);
                Assert.True(fx.WaitFor(mark, "area1", step.Item3, "1", 5000), step.Item1);
                Assert.Equal(step.Item2, fx.Panel.AreaState(1));
            }
            int alarm = fx.Mark;
            fx.Panel.SetArea(1, 5);
            Assert.True(fx.WaitFor(alarm, "area1", "AREAINALARM", "1", 5000));
            fx.Push("area1", "RESETAREA");
            Assert.True(fx.WaitFor(alarm, "area1", "AREAINALARM", "0", 5000));
            Assert.Equal(0, fx.Panel.AreaState(1));
        }

        [Fact]
        public void Area_OutputsFollowTheAreaState()
        {
            string[] outputs = { "DISARMED", "AREAINEXIT", "AREAINENTRY", "AREAARMED", "AREAPARTARMED", "AREAINALARM" };
            fx.Panel.SetArea(1, 0);
            // The state number doubles as the index of the one output that must be high; for
            // example, state 3 expects only AREAARMED at 1. Ending on 0 leaves the area disarmed.
            foreach (byte state in new byte[] { 1, 2, 3, 4, 5, 0 })
            {
                fx.Panel.SetArea(1, state);
                Assert.True(ProgramFixture.Eventually(() => Enumerable.Range(0, outputs.Length).All(i => fx.Output("area1", outputs[i]) == (i == state ? 1 : 0)), 5000), outputs[state]);
            }
        }
    }
}
