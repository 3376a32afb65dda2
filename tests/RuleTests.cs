/*
 * Pins the protocol and dispatch rules with xUnit: framing and parsing of messages, the payload
 * builders, log-on acknowledgements, LCD text splitting, when a queued command merges with
 * another, and how the static StatusDispatcher turns raw zone and area values into flags and
 * forwards them to zones and areas. The dispatcher is shared static state, so each test that adds
 * a handler removes it in a finally block and listens only for an id no other test raises. The
 * Collection attribute gives every class in it the same ProgramFixture and runs them one after
 * another, so the manager the fixture created is the one registered throughout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using syneRio;
using Xunit;
using Zenvatix.SimplSharp.TexecomConnect;

namespace Tests
{
    /// <summary>The rules the jobs rest on: framing, builders, acknowledgements, the queue's
    /// merging and the dispatcher's flags.</summary>
    [Collection("Program")]
    public class RuleTests
    {
        /// <summary>
        /// The shared fixture, kept only so a test can compare its Manager with the one the
        /// dispatcher holds.
        /// </summary>
        private readonly ProgramFixture fx;

        public RuleTests(ProgramFixture fx)
        {
            this.fx = fx;
        }

        [Fact]
        public void BuildMessage_FramesThePayloadWithLengthSequenceAndCrc()
        {
            // In the first frame the third byte, 6, equals the whole frame's length, and the
            // sequence number 5 follows it. The direction chooses the second byte, so Response and
            // Unsolicited give 'R' and 'M'. A 251-byte payload is out of range, and Unhandled is
            // refused as an argument.
            Assert.Equal(new byte[] { 0x74, 0x43, 0x06, 0x05, 0x0D, 0x72 },
                TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, 5, TexecomProtocol.BuildGetLcdDisplay()));
            Assert.Equal((byte)'R', TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Response, 0, new byte[] { 1 })[1]);
            Assert.Equal((byte)'M', TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Unsolicited, 0, new byte[] { 1 })[1]);
            Assert.Throws<ArgumentOutOfRangeException>(() => TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Command, 0, new byte[251]));
            Assert.Throws<ArgumentException>(() => TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Unhandled, 0, new byte[1]));
        }

        /// <summary>
        /// Parses the whole buffer from offset 0 and keeps only the message type and payload,
        /// dropping the direction and length outputs.
        /// </summary>
        private static TexecomProtocol.ParseResult Parse(byte[] buffer, out int type, out byte[] payload)
        {
            TexecomProtocol.MessageDirection direction;
            int length;
            return TexecomProtocol.ParseMessage(buffer, 0, buffer.Length, 0, out direction, out type, out length, out payload, false);
        }

        [Fact]
        public void ParseMessage_ReadsAWholeFrame()
        {
            int type;
            byte[] payload;
            // The payload's first byte, 2, comes back as the type, and only the bytes after it
            // come back as the payload.
            byte[] frame = TexecomProtocol.BuildMessage(TexecomProtocol.MessageDirection.Response, 3, new byte[] { 2, 0x11, 0x02 });
            Assert.Equal(TexecomProtocol.ParseResult.Ok, Parse(frame, out type, out payload));
            Assert.Equal(2, type);
            Assert.Equal(new byte[] { 0x11, 0x02 }, payload);
        }

        [Theory]
        [InlineData(new byte[] { 0x74, 0x52, 0x07, 0x00, 0x01, 0x06, 0x00 }, "BadCRC")]
        [InlineData(new byte[] { 0x74, 0x52, 0x05, 0x00, 0x01 }, "BadLength")]
        [InlineData(new byte[] { 0x74, 0x58, 0x07 }, "BadMsgType")]
        [InlineData(new byte[] { 0x00, 0x52 }, "BadHeader")]
        [InlineData(new byte[] { 0x74 }, "Incomplete1")]
        [InlineData(new byte[] { 0x74, 0x52 }, "Incomplete2")]
        [InlineData(new byte[] { 0x74, 0x52, 0x07, 0x00 }, "Incomplete3")]
        [InlineData(new byte[] { 0x41, 0x54 }, "ModemResetting")]
        [InlineData(new byte[] { 3, 15, 237 }, "UnknownHeader1")]
        [InlineData(new byte[] { 97, 254 }, "UnknownHeader2")]
        [InlineData(new byte[] { 105, 254 }, "UnknownHeader3")]
        [InlineData(new byte[] { 113, 254 }, "UnknownHeader4")]
        [InlineData(new byte[] { }, "CannotTest")]
        public void ParseMessage_ReportsEachFault(byte[] buffer, string expected)
        {
            int type;
            byte[] payload;
            // The result is compared by enum name, so renaming a ParseResult member breaks this
            // test. Truncated frames report an Incomplete value that shows how far parsing got,
            // and an empty buffer gives CannotTest.
            Assert.Equal(expected, Parse(buffer, out type, out payload).ToString());
        }

        [Fact]
        public void Builders_PutTheAreaMaskKeyAndSubscriptionBytesInPlace()
        {
            Assert.Equal(new byte[] { 6, 0, 0, 0x01 }, TexecomProtocol.BuildAreaCommand(1, TexecomAreaCommand.DoFullArm));
            Assert.Equal(new byte[] { 6, 2, 0x02, 0 }, TexecomProtocol.BuildAreaCommand(10, TexecomAreaCommand.DoPartArm2));
            // The area masks put area n on bit n-1: area 3 gives 0x04 and area 8 gives 0x80.
            Assert.Equal(new byte[] { 8, 0x04 }, TexecomProtocol.BuildDisarmAreas(3));
            Assert.Equal(new byte[] { 9, 0x80 }, TexecomProtocol.BuildResetAreas(8));
            Assert.Equal(new byte[] { 12, 10 }, TexecomProtocol.BuildKeyPress(TexecomKeyPress.Key0));
            Assert.Equal(new byte[] { 37, 0x3F, 0 }, TexecomProtocol.BuildSetEventMessages(TexecomProtocol.EventSubscription.All));
            // The subscription is written low byte first, so 0x1234 becomes 0x34 then 0x12.
            Assert.Equal(new byte[] { 37, 0x34, 0x12 }, TexecomProtocol.BuildSetEventMessages((TexecomProtocol.EventSubscription)0x1234));
            // Log-on is a single byte 1 followed by the code's ASCII digits, with no terminator.
            Assert.Equal(Encoding.ASCII.GetBytes("\u00011234"), TexecomProtocol.BuildLogOn("1234"));
        }

        [Fact]
        public void IsAck_AcceptsSixRefusesTwentyOneAndThrowsOtherwise()
        {
            Assert.True(TexecomProtocol.IsAckLogOn(new byte[] { 6 }));
            Assert.False(TexecomProtocol.IsAckLogOn(new byte[] { 21 }));
            // Only 6 and 21 are accepted. Any other first byte throws a plain Exception, and the
            // test pins its exact message.
            Assert.Equal("Unexpected item in payload", Assert.Throws<Exception>(() => TexecomProtocol.IsAckLogOn(new byte[] { 7 })).Message);
            Assert.Throws<NullReferenceException>(() => TexecomProtocol.IsAckLogOn(new byte[0]));
        }

        [Fact]
        public void ParseLcdDisplay_SplitsTheTextAndKeepsThePlaceholderOnANak()
        {
            // Thirty-two characters are split into two 16-character lines, and trailing spaces are
            // kept.
            Assert.Equal(new[] { "Area 1 Disarmed ", "1234            " },
                TexecomProtocol.ParseLcdDisplay(Encoding.ASCII.GetBytes("Area 1 Disarmed 1234            ")));
            // A one-byte payload of 21 yields the fixed placeholder lines instead of text.
            Assert.Equal(new[] { "BAD LCD", "RESPONSE" }, TexecomProtocol.ParseLcdDisplay(new byte[] { 21 }));
        }

        [Fact]
        public void Supersedes_MergesOnlyRedundantCommands()
        {
            // Builds a command from only the fields Supersedes compares, with unused fields left
            // at zero.
            Func<CommandKind, int, int, TexecomAreaCommand, QueuedCommand> command = (kind, zone, area, areaCommand) =>
                new QueuedCommand { Kind = kind, ZoneId = zone, AreaId = area, AreaCommand = areaCommand };
            var lcd = command(CommandKind.LcdStatusReq, 0, 0, 0);
            // Keypad commands never merge, even when identical, so every key press is kept. Zone
            // commands merge only for the same zone, and area commands only when both the area and
            // the command match.
            Assert.False(command(CommandKind.Keypad, 0, 0, 0).Supersedes(command(CommandKind.Keypad, 0, 0, 0)));
            Assert.True(command(CommandKind.OmitZone, 3, 0, 0).Supersedes(command(CommandKind.OmitZone, 3, 0, 0)));
            Assert.False(command(CommandKind.OmitZone, 3, 0, 0).Supersedes(command(CommandKind.OmitZone, 4, 0, 0)));
            Assert.False(command(CommandKind.UnomitZone, 3, 0, 0).Supersedes(command(CommandKind.UnomitZone, 4, 0, 0)));
            Assert.True(command(CommandKind.AreaCommand, 0, 1, TexecomAreaCommand.DoDisarm).Supersedes(command(CommandKind.AreaCommand, 0, 1, TexecomAreaCommand.DoDisarm)));
            Assert.False(command(CommandKind.AreaCommand, 0, 1, TexecomAreaCommand.DoDisarm).Supersedes(command(CommandKind.AreaCommand, 0, 2, TexecomAreaCommand.DoDisarm)));
            Assert.False(command(CommandKind.AreaCommand, 0, 1, TexecomAreaCommand.DoDisarm).Supersedes(command(CommandKind.AreaCommand, 0, 1, TexecomAreaCommand.DoFullArm)));
            Assert.True(lcd.Supersedes(command(CommandKind.LcdStatusReq, 0, 0, 0)));
            Assert.False(lcd.Supersedes(command(CommandKind.DateMsg, 0, 0, 0)));
            lcd.IsDiscarded = true;
            // A command that is already discarded supersedes nothing, so it cannot absorb a new
            // request.
            Assert.False(lcd.Supersedes(command(CommandKind.LcdStatusReq, 0, 0, 0)));
        }

        [Fact]
        public void Dispatcher_ZoneStateGivesOneOfFourStatesAndSixIndependentBits()
        {
            SecurityStatusArgs seen = null;
            // Reacts only to zone 99 so that events raised by other tests cannot overwrite what
            // this test checks.
            StatusDispatcher.SecurityStatusHandler handler = (sender, args) => { if (args.ZoneId() == 99) seen = args; };
            StatusDispatcher.AddStatusHandler(handler);
            try
            {
                Func<SecurityStatusArgs, bool>[] flags =
                {
                    a => a.IsSecure(), a => a.IsActive(), a => a.IsTampered(), a => a.IsShort(), a => a.IsZoneInFault(), a => a.IsFailedTest(),
                    a => a.IsAlarmed(), a => a.IsManualBypassed(), a => a.IsAutoBypassed(), a => a.IsZoneMasked(),
                };
                for (int state = 0; state < 4; state++)
                {
                    // The low two bits choose one of the four exclusive states, and 0xFC sets all
                    // six upper bits. With state 2, only flags[2] (IsTampered) is true among the
                    // first four, while flags 4 to 9 are all true.
                    StatusDispatcher.RaiseSecurityStatus(99, (TexecomProtocol.ZoneStatusFlags)(state | 0xFC));
                    for (int i = 0; i < 4; i++)
                        Assert.Equal(i == state, flags[i](seen));
                    for (int i = 4; i < flags.Length; i++)
                        Assert.True(flags[i](seen));
                }
                for (int bit = 2; bit < 8; bit++)
                {
                    // Each single upper bit sets exactly one flag, and bit b maps to flags[b + 2].
                    // For example, bit 2 sets only IsZoneInFault and bit 7 sets only IsZoneMasked.
                    // The low bits are zero here, so the state flags are not checked.
                    StatusDispatcher.RaiseSecurityStatus(99, (TexecomProtocol.ZoneStatusFlags)(1 << bit));
                    for (int i = 4; i < flags.Length; i++)
                        Assert.Equal(i == bit + 2, flags[i](seen));
                }
            }
            finally
            {
                // Removing the handler keeps later tests from running a lambda that still writes
                // this test's local variable.
                StatusDispatcher.RemoveStatusHandler(handler);
            }
        }

        [Fact]
        public void Dispatcher_EachAreaStateSetsItsOneFlag()
        {
            PanelStatusArgs seen = null;
            StatusDispatcher.PanelStatusHandler handler = (sender, args) => { if (args.AreaId() == 99) seen = args; };
            StatusDispatcher.AddPanelHandler(handler);
            try
            {
                // In the order of the area module's outputs, which TexecomArea reads from these flags.
                Func<PanelStatusArgs, bool>[] flags =
                {
                    a => a.IsDisarmed(), a => a.IsInExit(), a => a.IsInEntry(), a => a.IsArmed(), a => a.IsPartArmed(), a => a.IsInAlarm(),
                };
                for (int state = 0; state < flags.Length; state++)
                {
                    // Casts the index straight to AreaState, so the enum's values must stay 0 to 5
                    // in this order.
                    StatusDispatcher.RaisePanelStatus(99, (TexecomProtocol.AreaState)state);
                    for (int i = 0; i < flags.Length; i++)
                        Assert.Equal(i == state, flags[i](seen));
                }
            }
            finally
            {
                StatusDispatcher.RemovePanelHandler(handler);
            }
        }

        [Fact]
        public void Dispatcher_RefusesASecondManager()
        {
            Assert.NotNull(StatusDispatcher.GetConnectManager());
            // The fixture's manager is already registered, so a second constructor throws, and the
            // registration still points at the first manager afterwards.
            Assert.Throws<InvalidOperationException>(() => new TexecomConnectManager());
            Assert.Same(fx.Manager, StatusDispatcher.GetConnectManager());
        }

        [Fact]
        public void Zone_CallsBackOnlyOnAChangeOfItsOwnZone()
        {
            var calls = new List<ushort>();
            var zone = new TexecomZone { Active = calls.Add };
            zone.Initialise(4);
            // The zone reports through its callback only when Active changes. The first event
            // gives 1, the second is still active so it gives nothing, zone 3 is ignored, and
            // Secure gives 0.
            StatusDispatcher.RaiseSecurityStatus(4, TexecomProtocol.ZoneStatusFlags.Active);
            StatusDispatcher.RaiseSecurityStatus(4, TexecomProtocol.ZoneStatusFlags.Active | TexecomProtocol.ZoneStatusFlags.Alarmed);
            StatusDispatcher.RaiseSecurityStatus(3, TexecomProtocol.ZoneStatusFlags.Secure);
            StatusDispatcher.RaiseSecurityStatus(4, TexecomProtocol.ZoneStatusFlags.Secure);
            Assert.Equal(new ushort[] { 1, 0 }, calls);
        }

        [Fact]
        public void Area_CallsBackOnlyOnAChangeOfItsOwnArea()
        {
            var calls = new List<ushort>();
            var area = new TexecomArea { AreaArmed = calls.Add };
            area.Initialise(1);
            // The repeated Armed event does not call back again, and area 2 is ignored, so only
            // the changes to 1 and then to 0 are recorded.
            StatusDispatcher.RaisePanelStatus(1, TexecomProtocol.AreaState.Armed);
            StatusDispatcher.RaisePanelStatus(1, TexecomProtocol.AreaState.Armed);
            StatusDispatcher.RaisePanelStatus(2, TexecomProtocol.AreaState.Disarmed);
            StatusDispatcher.RaisePanelStatus(1, TexecomProtocol.AreaState.Disarmed);
            Assert.Equal(new ushort[] { 1, 0 }, calls);
        }
    }
}
