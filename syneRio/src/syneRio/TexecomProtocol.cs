namespace syneRio
{
  internal static partial class TexecomProtocol
  {
    /// <summary>
    /// One bit per LogCategory value; BuildSetEventMessages sends it as 16 bits.
    /// </summary>
    [System.Flags]
    internal enum EventSubscription
    {
      Debug = 1,
      Zone = 2,
      Area = 4,
      Output = 8,
      User = 16,
      Log = 32,
      All = Debug | Zone | Area | Output | User | Log,
    }

    /// <summary>
    /// The panel's area state byte. RaisePanelStatus carries each value to the area module's
    /// output in the same position (DISARMED, AREAINEXIT, AREAINENTRY, AREAARMED, AREAPARTARMED,
    /// AREAINALARM), so the panel's byte N reaches output N.
    /// </summary>
    internal enum AreaState
    {
      Disarmed = 0,
      InExit = 1,
      InEntry = 2,
      Armed = 3,
      PartArmed = 4,
      InAlarm = 5,
    }
  }
}
