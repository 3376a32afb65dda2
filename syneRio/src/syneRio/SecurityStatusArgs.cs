/*
 * Holds one zone's status as event data: a zone number, four flags for the zone's state and six
 * further condition flags. Each value is read by a parameterless method and written by a
 * same-named one-argument overload that only assigns the field. The class itself does not stop
 * more than one state flag being set; that depends on whoever fills it.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;
using System;

namespace syneRio
{
  /// <summary>
  /// Filled by RaiseSecurityStatus for one zone. The first four flags come from the 2-bit state, so
  /// exactly one of them is true. The remaining six are independent bits.
  /// </summary>
  internal sealed class SecurityStatusArgs : EventArgs
  {
    /// <summary>
    /// Starts at 0 like every field here, so a zone number that was never set reads as zone 0.
    /// </summary>
    private int zoneId;
    private bool isSecure;
    private bool isActive;
    private bool isTampered;
    private bool isShort;
    /// <summary>
    /// The six flags from here on follow bits 2 to 7 of the zone byte in order. The zone output
    /// test shows this with 0x55, which sets fault, alarmed and auto bypass.
    /// </summary>
    private bool isZoneInFault;
    private bool isFailedTest;
    private bool isAlarmed;
    private bool isManualBypassed;
    private bool isAutoBypassed;
    private bool isZoneMasked;

    /// <summary>
    /// Unset flags stay false.
    /// </summary>
    public SecurityStatusArgs()
    {
    }

    public int ZoneId()
    {
      return this.zoneId;
    }

    public void ZoneId(int value)
    {
      this.zoneId = value;
    }

    public bool IsSecure()
    {
      return this.isSecure;
    }

    public void IsSecure(bool value)
    {
      this.isSecure = value;
    }

    public bool IsActive()
    {
      return this.isActive;
    }

    public void IsActive(bool value)
    {
      this.isActive = value;
    }

    public bool IsTampered()
    {
      return this.isTampered;
    }

    public void IsTampered(bool value)
    {
      this.isTampered = value;
    }

    public bool IsShort()
    {
      return this.isShort;
    }

    public void IsShort(bool value)
    {
      this.isShort = value;
    }

    public bool IsZoneInFault()
    {
      return this.isZoneInFault;
    }

    public void IsZoneInFault(bool value)
    {
      this.isZoneInFault = value;
    }

    public bool IsFailedTest()
    {
      return this.isFailedTest;
    }

    public void IsFailedTest(bool value)
    {
      this.isFailedTest = value;
    }

    public bool IsAlarmed()
    {
      return this.isAlarmed;
    }

    public void IsAlarmed(bool value)
    {
      this.isAlarmed = value;
    }

    public bool IsManualBypassed()
    {
      return this.isManualBypassed;
    }

    public void IsManualBypassed(bool value)
    {
      this.isManualBypassed = value;
    }

    public bool IsAutoBypassed()
    {
      return this.isAutoBypassed;
    }

    public void IsAutoBypassed(bool value)
    {
      this.isAutoBypassed = value;
    }

    public bool IsZoneMasked()
    {
      return this.isZoneMasked;
    }

    public void IsZoneMasked(bool value)
    {
      this.isZoneMasked = value;
    }
  }
}
