/*
 * Holds one area's status as event data: an area number and six flags. Each value is read by a
 * parameterless method and written by a same-named one-argument overload that only assigns the
 * field. Nothing in the class links the flags, so whatever fills an instance decides which of them
 * are true.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;
using System;

namespace syneRio
{
  /// <summary>
  /// Filled by RaisePanelStatus for an area. AreaId holds the area number, and each bool matches
  /// one AreaState value.
  /// </summary>
  internal sealed class PanelStatusArgs : EventArgs
  {
    /// <summary>
    /// Starts at 0, so an instance whose number was never set reports area 0.
    /// </summary>
    private int areaId;
    private bool isDisarmed;
    private bool isInExit;
    private bool isInEntry;
    private bool isArmed;
    private bool isPartArmed;
    private bool isInAlarm;

    /// <summary>
    /// Unset flags stay false.
    /// </summary>
    public PanelStatusArgs()
    {
    }

    public int AreaId()
    {
      return this.areaId;
    }

    /// <summary>
    /// Get and set differ only by the argument: a call without one reads the field, a call with one
    /// writes it.
    /// </summary>
    public void AreaId(int value)
    {
      this.areaId = value;
    }

    public bool IsDisarmed()
    {
      return this.isDisarmed;
    }

    public void IsDisarmed(bool value)
    {
      this.isDisarmed = value;
    }

    public bool IsInExit()
    {
      return this.isInExit;
    }

    public void IsInExit(bool value)
    {
      this.isInExit = value;
    }

    public bool IsInEntry()
    {
      return this.isInEntry;
    }

    public void IsInEntry(bool value)
    {
      this.isInEntry = value;
    }

    public bool IsArmed()
    {
      return this.isArmed;
    }

    public void IsArmed(bool value)
    {
      this.isArmed = value;
    }

    public bool IsPartArmed()
    {
      return this.isPartArmed;
    }

    public void IsPartArmed(bool value)
    {
      this.isPartArmed = value;
    }

    public bool IsInAlarm()
    {
      return this.isInAlarm;
    }

    public void IsInAlarm(bool value)
    {
      this.isInAlarm = value;
    }
  }
}
