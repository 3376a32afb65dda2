using System.Linq;
using System.Reflection;
using System.Threading;
using syneRio;
using Xunit;
using Zenvatix.SimplSharp.TexecomConnect;

namespace Tests
{
    /// <summary>The connection's error paths, with the panel played by the test where the panel
    /// stand-in gives no such replies.</summary>
    [Collection("Program")]
    public class ManagerPathTests
    {
        private readonly ProgramFixture fx;

        public ManagerPathTests(ProgramFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>
        /// Completes a logon in the order the manager sends it: the login frame (command 1) is
        /// answered with 6, then the subscription frame (command 37) is answered the same way.
        /// </summary>
        private static void LogOn(FakePanel panel)
        {
            panel.Accept();
            byte[] login = panel.ReadFrame();
            Assert.Equal(1, login[4]);
            panel.Send(FakePanel.Reply(login, 6));
            byte[] subscribe = panel.ReadFrame();
            Assert.Equal(37, subscribe[4]);
            panel.Send(FakePanel.Reply(subscribe, 6));
        }

        [Fact]
        public void Receive_HandlesAFrameSplitOverTwoReadsAndTwoFramesInOneRead()
        {
            using (var panel = new FakePanel())
            {
                int mark = fx.ConnectTo(panel.Port, ProgramFixture.Password);
                panel.Accept();
                byte[] login = panel.ReadFrame();
                byte[] ack = FakePanel.Reply(login, 6);
                // The acknowledgement arrives in two writes 300 ms apart, so the manager must hold
                // a partial frame until the rest comes.
                panel.Send(ack.Take(3).ToArray());
                Thread.Sleep(300);
                panel.Send(ack.Skip(3).ToArray());
                Assert.True(fx.WaitForDiagnostic(mark, "Logon successful", 5000));
                byte[] subscribe = panel.ReadFrame();
                byte[] zoneEvent = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Unsolicited, 0, new byte[] { 1, 2, 0x40 });
                // One write carries both the subscription reply and an unsolicited zone 2 event.
                // Its state byte 0x40 sets bit 6, which must show on zone2 as AUTOBYPASS, so the
                // second frame in the buffer must not be lost.
                panel.Send(FakePanel.Reply(subscribe, 6).Concat(zoneEvent).ToArray());
                Assert.True(fx.WaitForDiagnostic(mark, "Received valid SetEventMessages", 5000));
                Assert.True(fx.WaitFor(mark, "zone2", "AUTOBYPASS", "1", 5000));
            }
        }

        [Fact]
        public void Worker_SendsAnUnansweredCommandThreeTimesThenDropsItAndHeartbeatsGoOn()
        {
            using (var panel = new FakePanel())
            {
                fx.ConnectTo(panel.Port, ProgramFixture.Password);
                LogOn(panel);
                Thread.Sleep(500);
                int mark = fx.Mark;
                fx.Push("manager", "REQUESTLCDDISPLAY");
                int sent = 0;
                while (sent < 3)
                {
                    byte[] frame = panel.ReadFrame(5000);
                    Assert.NotNull(frame);
                    // Only frames with command 13 count; any other frame, such as a heartbeat, is
                    // read and skipped.
                    if (frame[4] == 13) sent++;
                }
                Assert.True(fx.WaitForDiagnostic(mark, "Command retries exceeded", 5000));
                byte[] next = panel.ReadFrame(15000);
                Assert.NotNull(next);
                Assert.Equal(2, next[4]);
            }
        }

        [Fact]
        public void Worker_AfterAReconnectStartsWithTheLogonAndSendsOneCommandAtATime()
        {
            using (var panel = new FakePanel())
            {
                fx.ConnectTo(panel.Port, ProgramFixture.Password);
                LogOn(panel);
                Thread.Sleep(500);
                fx.Push("manager", "REQUESTLCDDISPLAY");
                Assert.Equal(13, panel.ReadFrame(5000)[4]);
                // The first LCD request is left unanswered before reconnecting. LogOn then asserts
                // that the login, not that request, is the first frame on the new connection.
                fx.ConnectTo(panel.Port, ProgramFixture.Password);
                LogOn(panel);
                Thread.Sleep(500);
                fx.Push("manager", "VKP_1");
                fx.Push("manager", "VKP_2");
                byte[] first = panel.ReadFrame(5000);
                Assert.Equal(1, first[5]);
                // While the first key has no reply, no second frame may arrive within a second;
                // only the reply below releases the second key.
                Assert.Null(panel.ReadFrame(1000));
                panel.Send(FakePanel.Reply(first, 6));
                Assert.Equal(2, panel.ReadFrame(5000)[5]);
            }
        }

        [Fact]
        public void Dispose_DropsTheConnection()
        {
            // Clears StatusDispatcher's static connectManager so the standalone manager below runs
            // without it. The finally restores it for later tests.
            FieldInfo registered = typeof(StatusDispatcher).GetField("connectManager", BindingFlags.Static | BindingFlags.NonPublic);
            object program = registered.GetValue(null);
            registered.SetValue(null, null);
            try
            {
                using (var panel = new FakePanel())
                {
                    var manager = new TexecomConnectManager();
                    ushort status = 0;
                    manager.ClientStatusChanged = s => status = s;
                    manager.Initialise("127.0.0.1", (ushort)panel.Port, ProgramFixture.Password, "");
                    manager.Connect();
                    LogOn(panel);
                    manager.Dispose();
                    // Dispose alone must report status 5, the same value the disconnect test
                    // expects.
                    Assert.Equal(5, status);
                }
            }
            finally
            {
                registered.SetValue(null, program);
            }
        }

        [Fact]
        public void Connect_ACommandPushedBeforeTheLogonDoesNotSkipIt()
        {
            using (var panel = new FakePanel())
            {
                int mark = fx.ConnectTo(panel.Port, ProgramFixture.Password);
                panel.Accept();
                fx.Push("manager", "VKP_1");
                byte[] key = panel.ReadFrame(5000);
                // The key frame is answered with 21 rather than a logon reply. Repeats of the same
                // command are then skipped until a different frame appears, which must be the
                // login.
                panel.Send(FakePanel.Reply(key, 21));
                byte[] next;
                do next = panel.ReadFrame(15000); while (next != null && next[4] == key[4]);
                Assert.Equal(1, next[4]);
                Assert.False(fx.WaitFor(mark, "manager", "LOGGEDIN", "1", 0));
            }
        }

        [Fact]
        public void Connection_DroppedByThePanelIsRetried()
        {
            using (var panel = new FakePanel())
            {
                int mark = fx.ConnectTo(panel.Port, ProgramFixture.Password);
                panel.Accept();
                Assert.Equal(1, panel.ReadFrame()[4]);
                panel.Drop();
                Assert.True(fx.WaitForDiagnostic(mark, "Disconnected remotely - pending reconnection", 5000));
                panel.Accept();
                Assert.Equal(1, panel.ReadFrame()[4]);
            }
        }

        [Fact]
        public void Queue_DropsACommandWhenFullAndIgnoresARepeatStillQueued()
        {
            fx.UseRealPanel();
            int mark = fx.Mark;
            // Thirty keys pushed at once must overflow the queue.
            for (int i = 0; i < 30; i++)
                fx.Push("manager", "VKP_5");
            Assert.True(fx.WaitForDiagnostic(mark, "Queue full, can't add message: Keypad", 0));
            for (int i = 0; i < 3; i++)
            {
                int sent = fx.Mark;
                // A fresh mark each time makes the three waits need three separate completions.
                Assert.True(fx.WaitForDiagnostic(sent, "Msg Complete", 10000));
            }
            int lcd = fx.Mark;
            fx.Push("manager", "REQUESTLCDDISPLAY");
            fx.Push("manager", "REQUESTLCDDISPLAY");
            Assert.True(fx.WaitForDiagnostic(lcd, "Ignoring command, already in queue", 0));
            Assert.True(fx.WaitFor(lcd, "manager", "LCDLINE2$", v => v.EndsWith("5555"), 30000));
        }
    }
}
