using System.Linq;
using System.Threading;
using syneRio;
using Xunit;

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
                panel.Send(ack.Take(3).ToArray());
                Thread.Sleep(300);
                panel.Send(ack.Skip(3).ToArray());
                Assert.True(fx.WaitForDiagnostic(mark, "Logon successful", 5000));
                byte[] subscribe = panel.ReadFrame();
                byte[] zoneEvent = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Unsolicited, 0, new byte[] { 1, 2, 0x40 });
                panel.Send(FakePanel.Reply(subscribe, 6).Concat(zoneEvent).ToArray());
                Assert.True(fx.WaitForDiagnostic(mark, "Received valid SetEventMessages", 5000));
                Assert.True(fx.WaitFor(mark, "zone2", "AUTOBYPASS", "1", 5000));
            }
        }

        [Fact]
        public void Worker_SendsAnUnansweredCommandThreeTimesThenDropsIt()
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
                    if (frame[4] == 13) sent++;
                }
                Assert.True(fx.WaitForDiagnostic(mark, "Command retries exceeded", 5000));
                byte[] next = panel.ReadFrame(3000);
                Assert.True(next == null || next[4] != 13);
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
            for (int i = 0; i < 30; i++)
                fx.Push("manager", "VKP_5");
            Assert.True(fx.WaitForDiagnostic(mark, "Queue full, can't add message: Keypad", 0));
            for (int i = 0; i < 3; i++)
            {
                int sent = fx.Mark;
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
