using Crestron.SimplSharp;
using Newtonsoft.Json;
using System;

namespace syneRio
{
  /// <summary>
  /// Filled by RaisePanelStatus for an area. ZoneId holds the area number, and each bool matches
  /// one AreaState value.
  /// </summary>
  internal sealed class PanelStatusArgs : EventArgs
  {
    private int zoneId;
    private bool isSecure;
    private bool isActive;
    private bool isTampered;
    private bool isShort;
    private bool isZoneInFault;
    private bool isFailedTest;

    /// <summary>
    /// Unset flags stay false.
    /// </summary>
    public PanelStatusArgs()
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
  }
}
