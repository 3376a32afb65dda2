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
    private int zoneId;
    private bool isSecure;
    private bool isActive;
    private bool isTampered;
    private bool isShort;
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

    public void ZoneId(int A)
    {
      this.zoneId = A;
    }

    public bool IsSecure()
    {
      return this.isSecure;
    }

    public void IsSecure(bool A)
    {
      this.isSecure = A;
    }

    public bool IsActive()
    {
      return this.isActive;
    }

    public void IsActive(bool A)
    {
      this.isActive = A;
    }

    public bool IsTampered()
    {
      return this.isTampered;
    }

    public void IsTampered(bool A)
    {
      this.isTampered = A;
    }

    public bool IsShort()
    {
      return this.isShort;
    }

    public void IsShort(bool A)
    {
      this.isShort = A;
    }

    public bool IsZoneInFault()
    {
      return this.isZoneInFault;
    }

    public void IsZoneInFault(bool A)
    {
      this.isZoneInFault = A;
    }

    public bool IsFailedTest()
    {
      return this.isFailedTest;
    }

    public void IsFailedTest(bool A)
    {
      this.isFailedTest = A;
    }

    public bool IsAlarmed()
    {
      return this.isAlarmed;
    }

    public void IsAlarmed(bool A)
    {
      this.isAlarmed = A;
    }

    public bool IsManualBypassed()
    {
      return this.isManualBypassed;
    }

    public void IsManualBypassed(bool A)
    {
      this.isManualBypassed = A;
    }

    public bool IsAutoBypassed()
    {
      return this.isAutoBypassed;
    }

    public void IsAutoBypassed(bool A)
    {
      this.isAutoBypassed = A;
    }

    public bool IsZoneMasked()
    {
      return this.isZoneMasked;
    }

    public void IsZoneMasked(bool A)
    {
      this.isZoneMasked = A;
    }
  }
}
