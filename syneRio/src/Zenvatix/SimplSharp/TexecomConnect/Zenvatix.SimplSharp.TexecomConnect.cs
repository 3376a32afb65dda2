/*
 * Builds and parses the byte frames exchanged with a Texecom panel, and wraps the shared
 * LicenceManager singleton. Each Build* method returns a payload whose first byte is a
 * CommandCode. BuildMessage frames that payload with a start byte, a direction byte, the total
 * length, a sequence number and a trailing CRC from ComputeCrc. ParseMessage reverses this over a
 * buffer that may hold partial data. It returns a ParseResult that tells the caller to wait, skip
 * or use the payload, which then goes to ParseLcdDisplay, ParseZoneFlags or an IsAck* check.
 * LicenceMonitor hooks LicenceManager events in its constructor, unhooks them in Dispose, and
 * raises Changed when state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Crestron.SimplSharp;                          				// For Basic SIMPL# Classes
using Crestron.SimplSharp.Cryptography;
using Newtonsoft.Json;
using Zenvatix.SimplSharp.TexecomConnect;

namespace Zenvatix.SimplSharp.TexecomConnect
{
  /// <summary>
  /// Values are the key codes that BuildKeyPress places in the second payload byte.
  /// </summary>
  public enum TexecomKeyPress
  {
    Invalid = -1,
    Key1 = 1,  // 0x00000001
    Key2 = 2,  // 0x00000002
    Key3 = 3,  // 0x00000003
    Key4 = 4,  // 0x00000004
    Key5 = 5,  // 0x00000005
    Key6 = 6,  // 0x00000006
    Key7 = 7,  // 0x00000007
    Key8 = 8,  // 0x00000008
    Key9 = 9,  // 0x00000009
    Key0 = 10, // 0x0000000A
    Omit = 11, // 0x0000000B
    Menu = 12, // 0x0000000C
    Yes = 13,  // 0x0000000D
    Part = 14, // 0x0000000E
    No = 15,   // 0x0000000F
    Area = 16, // 0x00000010
    Fire = 17, // 0x00000011
    PanicAlarm = 18, // 0x00000012
    Medical = 19,    // 0x00000013
    Chime = 20,      // 0x00000014
    Reset = 21,      // 0x00000015
    Up = 22,         // 0x00000016
    Down = 23,       // 0x00000017
  }

  /// <summary>
  /// BuildAreaCommand copies values 0 to 3 into its arm mode byte. QueuedCommand also stores one of
  /// these so that area commands can be told apart in Supersedes.
  /// </summary>
  public enum TexecomAreaCommand
  {
    DoFullArm = 0,
    DoPartArm1 = 1,
    DoPartArm2 = 2,
    DoPartArm3 = 3,
    DoDisarm = 4,
    DoReset = 5,
  }
}

namespace syneRio
{
  /// <summary>
  /// Used to flag what item is responding.
  /// </summary>
  internal enum CommandKind
  {
    Keypad,
    ZoneStatusReq,
    Login,
    LcdStatusReq,
    UnomitZone,
    OmitZone,
    AreaCommand,
    DateMsg,
    Subscribe
  }

  /// <summary>
  /// Holds one outgoing payload together with the fields Supersedes compares: the kind and, for
  /// zone and area commands, the zone, area and area command.
  /// </summary>
  internal sealed class QueuedCommand
  {
    public bool IsComplete;
    public byte[] Payload;
    public byte SequenceNumber;
    public CommandKind Kind;
    public int SendCount;
    public bool WaitForResponse;
    public int ZoneId;
    public int AreaId;
    public TexecomAreaCommand AreaCommand;
    public bool IsDiscarded = false;

    public QueuedCommand()
    {
    }

    /// <summary>
    /// Returns true when other has the same kind and target as this command. A discarded command
    /// never matches. Keypad commands never match, so repeated key presses are never treated as
    /// duplicates. Omit and unomit compare ZoneId, and AreaCommand compares both AreaId and the
    /// command. Every other kind matches any command of the same kind, for example two LcdStatusReq
    /// entries.
    /// </summary>
    public bool Supersedes(QueuedCommand other)
    {
      if (this.IsDiscarded)
      {
        return false;
      }
      if (this.Kind == other.Kind && other.Kind != CommandKind.Keypad)
      {
        switch (other.Kind)
        {
          case CommandKind.UnomitZone:
            if (other.ZoneId == this.ZoneId)
              return true;
            break;
          case CommandKind.OmitZone:
            if (other.ZoneId == this.ZoneId)
              return true;
            break;
          case CommandKind.AreaCommand:
            if (other.AreaId == this.AreaId && other.AreaCommand == this.AreaCommand)
              return true;
            break;
          default:
            return true;
        }
      }
      return false;
    }
  }

  internal static partial class TexecomProtocol
  {
    /// <summary>
    /// These are byte patterns that ParseMessage checks when a frame does not begin with the start
    /// byte, so a known non-frame sequence gets its own ParseResult instead of BadHeader.
    /// </summary>
    private static byte[] ModemResetPrefix = new byte[2] { (byte) 65, (byte) 84 };
    private static byte[] UnknownPrefix1 = new byte[3] { (byte) 3, (byte) 15, (byte) 237 };
    private static byte[] UnknownPrefix2 = new byte[2] { (byte) 97, (byte) 254 };
    private static byte[] UnknownPrefix3 = new byte[2] { (byte) 105, (byte) 254 };
    private static byte[] UnknownPrefix4 = new byte[2] { (byte) 113, (byte) 254 };

    internal enum LogCategory
    {
      Debug,
      Zone,
      Area,
      Output,
      User,
      Log,
    }

    /// <summary>
    /// Used to create the message type identifier byte
    /// </summary>
    internal enum CommandCode
    {
      LogOn = 1,                          // 0x00000001
      GetZoneState = 2,                   // 0x00000002
      OmitZone = 4,                       // 0x00000004
      UnomitZone = 5,                     // 0x00000005
      ArmAreas = 6,                       // 0x00000006
      DisarmAreas = 8,                    // 0x00000008
      ResetAreas = 9,                     // 0x00000009
      SendKeyPress = 12,                  // 0x0000000C
      GetLcdDisplay = 13,                 // 0x0000000D
      GetDateTime = 23,                   // 0x00000017
      SetEventMessages = 37,              // 0x00000025
      Undefined = 38,                     // 0x00000026
    }

    /// <summary>
    /// The low two bits hold one state value from 0 to 3 (Secure, Active, Tampered, Short), so
    /// Short also serves as the mask for that field. Each value from 4 up is a single bit that can
    /// be set alongside it.
    /// </summary>
    internal enum ZoneStatusFlags
    {
      Secure = 0,
      Active = 1,
      Tampered = 2,
      Short = 3,
      ZoneInFault = 4,
      FailedTest = 8,
      Alarmed = 16, // 0x00000010
      ManualBypassed = 32, // 0x00000020
      AutoBypassed = 64, // 0x00000040
      ZoneMasked = 128, // 0x00000080
    }

    /// <summary>
    /// Incomplete1 to Incomplete3 mean the buffer ends after the start byte, after the direction
    /// byte, or before the full frame length. CannotTest means no byte is available at the offset.
    /// </summary>
    internal enum ParseResult
    {
      Ok,
      BadCRC,
      BadSequence,
      BadLength,
      BadMsgType,
      BadHeader,
      Incomplete1,
      Incomplete2,
      Incomplete3,
      CannotTest,
      ModemResetting,
      UnknownHeader1,
      UnknownHeader2,
      UnknownHeader3,
      UnknownHeader4,
    }

    internal enum MessageDirection
    {
      Command = 0,
      Response = 1,
      Unsolicited = 2,
      Unhandled = 3,
    }

    internal static string LogSource = "Texecom/Message";

    /// <summary>
    /// Runs an 8-bit CRC over count bytes from offset, most significant bit first. The register
    /// starts at 0xFF and each byte is XORed in. For each of the 8 bits it then shifts left and
    /// XORs the polynomial if the top bit was set, and the byte cast drops the bit shifted out.
    /// BuildMessage and ParseMessage both run it over every byte before the CRC byte.
    /// </summary>
    public static byte ComputeCrc(byte[] data, int offset, int count)
    {
      byte crc = byte.MaxValue;
      byte polynomial = 133;
      for (int index = 0; index < count; ++index)
      {
        crc ^= data[offset + index];
        for (int bit = 8; bit > 0; --bit)
        {
          if ((crc & 128) == 128)
            crc = (byte) (crc << 1 ^ polynomial);
          else
            crc <<= 1;
        }
      }
      return crc;
    }

    /// <summary>
    /// The frame layout is start byte, direction byte, total length, sequence, payload, then CRC.
    /// These 5 extra bytes are why payloads above 250 are rejected: 250 + 5 = 255 is the largest
    /// length one byte can hold. For example, a 2-byte key press payload gives a 7-byte frame with
    /// length byte 7 and a CRC over bytes 0 to 5.
    /// </summary>
    public static byte[] BuildMessage(TexecomProtocol.MessageDirection direction, byte sequence, byte[] payload)
    {
      if (payload.Length > 250)
        throw new ArgumentOutOfRangeException("The payload length exceeds 250 bytes");
      byte[] frame = new byte[payload.Length + 5];
      frame[0] = (byte) 116;
      switch (direction)
      {
        case TexecomProtocol.MessageDirection.Command:
          frame[1] = (byte) 67;
          break;
        case TexecomProtocol.MessageDirection.Response:
          frame[1] = (byte) 82;
          break;
        case TexecomProtocol.MessageDirection.Unsolicited:
          frame[1] = (byte) 77;
          break;
        default:
          throw new ArgumentException("Unhandled message type");
      }
      frame[2] = (byte) (payload.Length + 5);
      frame[3] = sequence;
      Array.Copy(payload, 0, frame, 4, payload.Length);
      frame[payload.Length + 4] = TexecomProtocol.ComputeCrc(frame, 0, payload.Length + 4);
      return frame;
    }

    /// <summary>
    /// available is treated as the end index of valid data in buffer, not as a count from offset.
    /// The outputs are reset first, so every early return leaves them at Unhandled, 0 and null. On
    /// Ok or BadCRC, messageType is the byte after the sequence, and payload is the bytes between
    /// it and the CRC, so a 38-byte frame yields 32 payload bytes.
    /// </summary>
    public static TexecomProtocol.ParseResult ParseMessage(
      byte[] buffer,
      int offset,
      int available,
      int sequence,
      out TexecomProtocol.MessageDirection direction,
      out int messageType,
      out int length,
      out byte[] payload,
      bool debug)
    {
      direction = TexecomProtocol.MessageDirection.Unhandled;
      messageType = 0;
      payload = null;
      length = 0;
      if (available <= offset)
        return TexecomProtocol.ParseResult.CannotTest;
      // Anything that does not start with the start byte is tried against the known prefixes in
      // turn. A prefix cut off by the end of the buffer does not match, so it reports BadHeader
      // rather than waiting for more bytes.
      if (buffer[offset] != 116)
      {
        if (TexecomProtocol.MatchesPrefix(buffer, offset, available - 1, TexecomProtocol.ModemResetPrefix))
          return TexecomProtocol.ParseResult.ModemResetting;
        if (TexecomProtocol.MatchesPrefix(buffer, offset, available - 1, TexecomProtocol.UnknownPrefix1))
          return TexecomProtocol.ParseResult.UnknownHeader1;
        if (TexecomProtocol.MatchesPrefix(buffer, offset, available - 1, TexecomProtocol.UnknownPrefix2))
          return TexecomProtocol.ParseResult.UnknownHeader2;
        if (TexecomProtocol.MatchesPrefix(buffer, offset, available - 1, TexecomProtocol.UnknownPrefix3))
          return TexecomProtocol.ParseResult.UnknownHeader3;
        return TexecomProtocol.MatchesPrefix(buffer, offset, available - 1, TexecomProtocol.UnknownPrefix4) ? TexecomProtocol.ParseResult.UnknownHeader4 : TexecomProtocol.ParseResult.BadHeader;
      }
      if (available <= offset + 1)
        return TexecomProtocol.ParseResult.Incomplete1;
      switch (buffer[offset + 1])
      {
        case 67:
          direction = TexecomProtocol.MessageDirection.Command;
          break;
        case 77:
          direction = TexecomProtocol.MessageDirection.Unsolicited;
          break;
        case 82:
          direction = TexecomProtocol.MessageDirection.Response;
          break;
        default:
          direction = TexecomProtocol.MessageDirection.Unhandled;
          return TexecomProtocol.ParseResult.BadMsgType;
      }
      // The length byte counts the whole frame. 6 is the smallest valid value: four header bytes,
      // the message type byte and the CRC.
      if (available > offset + 2)
      {
        length = buffer[offset + 2];
        if (length < 6)
          return TexecomProtocol.ParseResult.BadLength;
        if (available >= offset + length)
        {
          // This guards the copy below when the length byte points past the end of the array
          // itself.
          if (offset + length > buffer.Length)
            return TexecomProtocol.ParseResult.BadLength;
          messageType = buffer[offset + 4];
          payload = new byte[length - 6];
          Array.Copy(buffer, offset + 5, payload, 0, payload.Length);
          // The CRC covers every byte before the last, as BuildMessage computed it. The outputs
          // are already filled when BadCRC is returned.
          return TexecomProtocol.ComputeCrc(buffer, offset, length - 1) != buffer[offset + length - 1] ? TexecomProtocol.ParseResult.BadCRC : TexecomProtocol.ParseResult.Ok;
        }
        return TexecomProtocol.ParseResult.Incomplete3;
      }
      return TexecomProtocol.ParseResult.Incomplete2;
    }

    /// <summary>
    /// lastIndex is inclusive, and the match fails as soon as the prefix would run past it.
    /// </summary>
    private static bool MatchesPrefix(byte[] buffer, int offset, int lastIndex, byte[] prefix)
    {
      for (int index = 0; index < prefix.Length; ++index)
      {
        if (offset + index > lastIndex || buffer[offset + index] != prefix[index])
          return false;
      }
      return true;
    }

    public static byte[] BuildOmitZone(int zone)
    {
      return new byte[2]{ (byte) TexecomProtocol.CommandCode.OmitZone, (byte) zone };
    }

    public static byte[] BuildUnomitZone(int zone)
    {
      return new byte[2]{ (byte) TexecomProtocol.CommandCode.UnomitZone, (byte) zone };
    }

    public static byte[] BuildKeyPress(TexecomKeyPress key)
    {
      return new byte[2]{ (byte) TexecomProtocol.CommandCode.SendKeyPress, (byte) key };
    }

    public static byte[] BuildGetLcdDisplay()
    {
      return new byte[1]{ (byte) TexecomProtocol.CommandCode.GetLcdDisplay };
    }

    /// <summary>
    /// The 16-bit subscription value is sent low byte first, then high byte.
    /// </summary>
    public static byte[] BuildSetEventMessages(TexecomProtocol.EventSubscription subscription)
    {
      byte[] payload = new byte[3];
      payload[0] = (byte) TexecomProtocol.CommandCode.SetEventMessages;
      payload[1] = (byte) ((int) subscription & byte.MaxValue);
      payload[2] = (byte) ((int) subscription >> 8);
      return payload;
    }

    /// <summary>
    /// The payload is the LogOn code followed by the password's ASCII bytes. Encoding.ASCII turns
    /// characters outside ASCII into '?'.
    /// </summary>
    public static byte[] BuildLogOn(string password)
    {
      byte[] payload = new byte[1 + Encoding.ASCII.GetByteCount(password)];
      payload[0] = (byte) TexecomProtocol.CommandCode.LogOn;
      Array.Copy(Encoding.ASCII.GetBytes(password), 0, payload, 1, Encoding.ASCII.GetByteCount(password));
      return payload;
    }

    /// <summary>
    /// The count is limited to 1 to 168, while firstZone is sent as only its low 8 bits.
    /// </summary>
    public static byte[] BuildGetZoneState(int firstZone, int zoneCount)
    {
      if (zoneCount < 1 || zoneCount > 168)
        throw new ArgumentOutOfRangeException("Zone count must be between 1 and 168, even on the 640");
      byte[] payload = new byte[3];
      payload[0] = (byte) TexecomProtocol.CommandCode.GetZoneState;
      payload[1] = (byte) firstZone;
      payload[2] = (byte) zoneCount;
      return payload;
    }

    public static byte[] BuildAreaCommand(int area, TexecomAreaCommand command)
    {
      // Layout: code, mode, then a 16-bit area mask with areas 9 to 16 in byte 2 and areas 1 to 8
      // in byte 3.
      byte[] payload = new byte[4];
      payload[0] = (byte) TexecomProtocol.CommandCode.ArmAreas;
      switch (command)
      {
        case TexecomAreaCommand.DoFullArm:
          payload[1] = (byte) 0;
          break;
        case TexecomAreaCommand.DoPartArm1:
          payload[1] = (byte) 1;
          break;
        case TexecomAreaCommand.DoPartArm2:
          payload[1] = (byte) 2;
          break;
        case TexecomAreaCommand.DoPartArm3:
          payload[1] = (byte) 3;
          break;
      }
      // Example: area 10 gives index 3 - 9/8 = 2 and bit 9 % 8 = 1, so byte 2 = 0x02. area must be
      // 1 to 16 to land in the mask bytes. Only one area bit is ever set.
      payload[3 - (area - 1) / 8] = (byte) (1 << (area - 1) % 8);
      return payload;
    }

    /// <summary>
    /// A one-byte area mask follows the code. Areas 1 to 8 set a bit in byte 1; for example, area 3
    /// gives 1 &lt;&lt; 2 = 0x04.
    /// </summary>
    public static byte[] BuildDisarmAreas(int area)
    {
      byte[] payload = new byte[2];
      payload[0] = (byte) TexecomProtocol.CommandCode.DisarmAreas;
      payload[1 - (area - 1) / 8] = (byte) (1 << (area - 1) % 8);
      return payload;
    }

    /// <summary>
    /// Uses the same mask layout as BuildDisarmAreas, with the ResetAreas code.
    /// </summary>
    public static byte[] BuildResetAreas(int area)
    {
      byte[] payload = new byte[2];
      payload[0] = (byte) TexecomProtocol.CommandCode.ResetAreas;
      payload[1 - (area - 1) / 8] = (byte) (1 << (area - 1) % 8);
      return payload;
    }

    public static byte[] BuildGetDateTime()
    {
      return new byte[1]{ (byte) TexecomProtocol.CommandCode.GetDateTime };
    }

    /// <summary>
    /// Expects two 16-character lines in payload bytes 0 to 15 and 16 to 31. Only a one-byte
    /// reply is an ACK or a NAK. If the payload is shorter, the read error is logged and the
    /// placeholder text stays in place.
    /// </summary>
    public static string[] ParseLcdDisplay(byte[] payload)
    {
      string[] lines = new string[2] { "BAD LCD", "RESPONSE" };
      // If the single byte is neither of the two values IsAck knows, IsAck throws, and that
      // exception is not caught in this method.
      if (payload.Length == 1 && !TexecomProtocol.IsAck(payload))
      {
        ErrorLog.Error("{0}: NAK received from LCD request. Please check your panel settings and UDL password", TexecomProtocol.LogSource);
      }
      try
      {
        lines[0] = Encoding.ASCII.GetString(payload, 0, 16);
        lines[1] = Encoding.ASCII.GetString(payload, 16, 16);
      }
      catch (Exception ex)
      {
        ErrorLog.Error("{0}: {1}", TexecomProtocol.LogSource, ex.Message);
        ErrorLog.Notice("Texecom LCD Payload: Length = " + payload.Length);
      }
      return lines;
    }

    /// <summary>
    /// Each payload byte becomes one ZoneStatusFlags value, in the same order. The cast keeps
    /// combined bits, so a value can equal no single member. A null or empty payload returns null,
    /// not an empty list.
    /// </summary>
    public static List<TexecomProtocol.ZoneStatusFlags> ParseZoneFlags(byte[] payload)
    {
      if (payload != null && payload.Length != 0)
      {
        List<TexecomProtocol.ZoneStatusFlags> flags = new List<TexecomProtocol.ZoneStatusFlags>();
        foreach (byte state in payload)
          flags.Add((TexecomProtocol.ZoneStatusFlags) state);
        return flags;
      }
      return null;
    }

    /// <summary>
    /// The IsAck* wrappers all use the same check in IsAck and differ only in name.
    /// </summary>
    public static bool IsAckLogOn(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    public static bool IsAckOmitZone(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    public static bool IsAckArmAreas(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    public static bool IsAckResetAreas(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    public static bool IsAckSendKeyPress(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    public static bool IsAckSetEventMessages(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    public static bool IsAckDisarmAreas(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    public static bool IsAckUnomitZone(byte[] payload)
    {
      return TexecomProtocol.IsAck(payload);
    }

    /// <summary>
    /// A first byte of 6 means accepted and 21 means refused. Any other first byte throws, and a
    /// null or empty payload throws NullReferenceException.
    /// </summary>
    private static bool IsAck(byte[] payload)
    {
      if (payload != null && payload.Length != 0)
      {
        if (payload[0] == 6)
          return true;
        if (payload[0] == 21)
          return false;
        throw new Exception("Unexpected item in payload");
      }
      throw new NullReferenceException("Payload empty");
    }

    /// <summary>
    /// Prints count bytes from offset as two-digit hex values on one console line, under the title.
    /// </summary>
    private static void DumpBytes(string title, byte[] data, int offset, int count)
    {
      CrestronConsole.PrintLine(title);
      for (int index = offset; index < offset + count; ++index)
        CrestronConsole.Print("[{0:x02}] ", data[index]);
      CrestronConsole.PrintLine("");
    }
  }

  internal enum LicenceStatus
  {
    Valid,
    LicenceInvalid,
    BadApiKey,
    InvalidProduct,
    LicenceExpired,
    LicenceRevoked,
    NoContact,
  }

  /// <summary>
  /// Exposes the licence state held by the LicenceManager singleton and adds its own offline-key
  /// flag and offline day count. Set Changed to receive updates, and call Dispose to detach its
  /// handlers from the manager.
  /// </summary>
  internal sealed class LicenceMonitor : IDisposable
  {
    private bool isValid;
    private EventHandler<LicenceChangedArgs> changed;
    private int offlineDays;

    public LicenceMonitor(ConnectionSettings settings)
      : this(settings.ApiKey(), settings.ProductCode(), settings.LicenceKey(), settings.AllowTrial(), settings.SkipValidation())
    {
    }

    /// <summary>
    /// Writes the settings into LicenceManager's static configuration before taking the instance.
    /// It then appends this object's handlers by reading each manager delegate, combining it and
    /// writing it back. offlineDays starts at the value IncrementContactCount returns.
    /// </summary>
    public LicenceMonitor(string apiKey, string productCode, string licenceKey, bool allowTrial, bool skipValidation)
    {
      LicenceManager.SetOfflineKey(apiKey);
      LicenceManager.SetProductId(productCode);
      LicenceManager.SetClientSecret(licenceKey);
      LicenceManager.SetLimitEnforced(allowTrial);
      LicenceManager.TrialEnabled = skipValidation;
      LicenceManager manager = LicenceManager.GetInstance();
      manager.SetAccessTokensRetrieved(manager.GetLicenceStateChanged() + new EventHandler<LicenceChangedArgs>(this.OnLicenceStateChanged));
      manager.SetCountReset(manager.GetCountReset() + new EventHandler(this.OnCountReset));
      this.SetOfflineDays(LicenceManager.GetInstance().IncrementContactCount());
    }

    public EventHandler<LicenceChangedArgs> Changed()
    {
      return this.changed;
    }

    /// <summary>
    /// Setting replaces the stored handler rather than adding to it, so only one listener is held
    /// at a time.
    /// </summary>
    public void Changed(EventHandler<LicenceChangedArgs> eventHandler)
    {
      this.changed = eventHandler;
    }

    public bool IsValid()
    {
      return this.isValid;
    }

    /// <summary>
    /// Only a real change is stored and announced, so repeated calls with the same value raise
    /// nothing.
    /// </summary>
    private void SetValid(bool value)
    {
      if (this.isValid == value)
        return;
      this.isValid = value;
      this.NotifyChanged();
    }

    /// <summary>
    /// Enabled when the manager reports Valid, when a trial is active, or when an offline key was
    /// accepted and the licence is neither revoked nor expired. When the limit is enforced,
    /// offlineDays must also not exceed GetCount: offlineDays 3 with a count of 5 stays enabled,
    /// while offlineDays 6 does not.
    /// </summary>
    public bool IsEnabled()
    {
      bool offlineValid = this.IsValid() && LicenceManager.GetInstance().GetLicenceStatus() != LicenceStatus.LicenceRevoked && LicenceManager.GetInstance().GetLicenceStatus() != LicenceStatus.LicenceExpired;
      bool enabled = LicenceManager.GetInstance().GetLicenceStatus() == LicenceStatus.Valid || this.IsTrial() || offlineValid;
      if (LicenceManager.IsLimitEnforced())
        return enabled && this.OfflineDays() <= LicenceManager.GetInstance().GetCount();
      return enabled;
    }

    /// <summary>
    /// Does nothing without a handler. Otherwise it builds a fresh snapshot of enabled state, trial
    /// state, days remaining and status, then calls the handler with this monitor as sender.
    /// </summary>
    public void NotifyChanged()
    {
      if (this.Changed() == null)
        return;
      LicenceChangedArgs args = new LicenceChangedArgs();
      args.IsLicensed(this.IsEnabled());
      args.IsTrial(LicenceManager.GetInstance().IsTrialActive());
      args.SetDaysRemaining(this.DaysRemaining());
      args.SetStatus(this.GetStatus());
      this.Changed()((object) this, args);
    }

    private void OnLicenceStateChanged(object sender, LicenceChangedArgs args)
    {
      this.NotifyChanged();
    }

    public bool IsTrial()
    {
      return LicenceManager.GetInstance().IsTrialActive();
    }

    public LicenceStatus GetStatus()
    {
      return LicenceManager.GetInstance().GetLicenceStatus();
    }

    public int DaysRemaining()
    {
      return LicenceManager.GetInstance().GetCount();
    }

    /// <summary>
    /// An empty key is ignored. A status check runs first, so an already valid licence needs no key
    /// and a revoked one is only logged. Otherwise the normalised key is compared with a
    /// 32-character code derived from an MD5 hash of the offline key, MAC address and client
    /// secret.
    /// </summary>
    public void ApplyOfflineKey(string key)
    {
      if (string.IsNullOrEmpty(key))
        return;
      LicenceManager.GetInstance().HandleStatusCheck((object) null);
      if (LicenceManager.GetInstance().GetLicenceStatus() == LicenceStatus.Valid)
        return;
      if (LicenceManager.GetInstance().GetLicenceStatus() == LicenceStatus.LicenceRevoked)
      {
        DebugLog.LogError(LicenceManager.GetProductId(), "ApplyOfflineKey", "Offline key verification failed - Licence is revoked");
      }
      else
      {
        key = LicenceManager.NormaliseMacAddress(key);
        MD5 md5 = MD5.Create();
        byte[] hash = ((HashAlgorithm) md5).ComputeHash(System.Text.Encoding.ASCII.GetBytes(string.Format("{0}{1}{2}", (object) LicenceManager.GetOfflineKey().ToLower().Trim(), (object) LicenceManager.GetInstance().GetMacAddress().ToLower(), (object) LicenceManager.GetClientSecret().ToLower().Trim())));
        char[] chArray = new char[16]
        {
          'A',
          'C',
          'E',
          'G',
          'J',
          'L',
          'N',
          'P',
          'R',
          'T',
          'V',
          'X',
          'B',
          'D',
          'F',
          'H'
        };
        string accessKey = string.Empty;
        // Each of the 16 hash bytes gives two characters, high nibble then low nibble, and each
        // nibble indexes the 16-entry table. For example, byte 0x3A yields chArray[3] then
        // chArray[10].
        for (int index = 0; index < 32; ++index)
          accessKey += chArray[index % 2 == 0 ? (int) hash[index / 2] >> 4 : (int) hash[index / 2] & 15].ToString();
        // A match ends any trial and marks the monitor valid. A mismatch starts a trial and clears
        // the flag, so entering a wrong key after a good one removes offline validity.
        if (accessKey == key)
        {
          DebugLog.LogNotice(LicenceManager.GetProductId(), "ApplyOfflineKey", "Offline key applied successfully!");
          if (LicenceManager.GetInstance().IsTrialActive())
          {
            DebugLog.LogNotice(LicenceManager.GetProductId(), "TrialState", "Elevating from trial state to valid offline key.");
            LicenceManager.GetInstance().StopTrial();
          }
          this.SetValid(true);
          LicenceManager.GetInstance().NotifyOfflineKeyEntered(key);
        }
        else
        {
          DebugLog.LogNotice(LicenceManager.GetProductId(), "ApplyOfflineKey", "Invalid offline key entered [{0}] for MAC Address : {1}", (object) key, (object) LicenceManager.GetInstance().GetMacAddress());
          LicenceManager.GetInstance().StartTrial();
          this.SetValid(false);
        }
      }
    }

    public int OfflineDays()
    {
      return this.offlineDays;
    }

    private void SetOfflineDays(int value)
    {
      this.offlineDays = value;
    }

    /// <summary>
    /// Recomputes offlineDays from the manager's counter and notifies only if that changes
    /// IsEnabled.
    /// </summary>
    private void OnCountReset(object sender, EventArgs args)
    {
      bool wasEnabled = this.IsEnabled();
      this.SetOfflineDays(LicenceManager.GetInstance().IncrementContactCount());
      if (this.IsEnabled() == wasEnabled)
        return;
      this.NotifyChanged();
    }

    /// <summary>
    /// Removes the same handlers the constructor added and resets the manager's counter. Without
    /// this the singleton keeps references to this monitor.
    /// </summary>
    public void Dispose()
    {
      LicenceManager manager = LicenceManager.GetInstance();
      manager.SetAccessTokensRetrieved(manager.GetLicenceStateChanged() - new EventHandler<LicenceChangedArgs>(this.OnLicenceStateChanged));
      manager.SetCountReset(manager.GetCountReset() - new EventHandler(this.OnCountReset));
      LicenceManager.GetInstance().ResetCount();
    }
  }

  /// <summary>
  /// Wraps Crestron ErrorLog, prefixing each message with its source and method.
  /// </summary>
  internal static class DebugLog
  {
    /// <summary>
    /// Sends the formatted text to the given write delegate instead of to ErrorLog.
    /// </summary>
    public static void WriteDebug(Action<string> write, string source, string method, string message, params object[] args)
    {
      write(string.Format("Zenvatix Debug:{0} - {1}: {2}", source, method, DebugLog.Format(message, args)));
    }

    public static void WriteDebugIf(bool enabled, string source, string method, string message, params object[] args)
    {
      if (!enabled)
        return;
      ErrorLog.Notice(string.Format("Zenvatix Debug:{0} - {1}: {2}", source, method, DebugLog.Format(message, args)));
    }

    public static void LogError(string source, string method, string message, params object[] args)
    {
      ErrorLog.Error(string.Format("Zenvatix:{0} - {1}: {2}", source, method, DebugLog.Format(message, args)));
    }

    public static void LogWarning(string source, string method, string message, params object[] args)
    {
      ErrorLog.Warn(string.Format("Zenvatix:{0} - {1}: {2}", source, method, DebugLog.Format(message, args)));
    }

    public static void LogNotice(string source, string method, string message, params object[] args)
    {
      ErrorLog.Notice(string.Format("Zenvatix:{0} - {1}: {2}", source, method, DebugLog.Format(message, args)));
    }

    public static void LogTrace(string source, string method, string message, params object[] args)
    {
    }

    /// <summary>
    /// Calls string.Format only when arguments are given, so a message containing braces and no
    /// arguments is logged as written.
    /// </summary>
    private static string Format(string message, object[] args)
    {
      if (args.Length != 0)
        return string.Format(message, args);
      return message;
    }
  }
}
