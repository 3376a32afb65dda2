/*
 * Carries the snapshot that LicenceMonitor.NotifyChanged builds for its Changed handler: whether
 * the product is enabled, whether a trial is active, the manager's count as days remaining, and
 * the licence status. Values are set and read through paired methods.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;
using System;

namespace syneRio
{
  internal sealed class LicenceChangedArgs : EventArgs
  {
    private bool isLicensed;
    private bool isTrial;
    private int daysRemaining;
    private LicenceStatus status;

    public LicenceChangedArgs()
    {
    }

    public bool IsLicensed()
    {
      return this.isLicensed;
    }

    public void IsLicensed(bool A)
    {
      this.isLicensed = A;
    }

    public bool IsTrial()
    {
      return this.isTrial;
    }

    public void IsTrial(bool A)
    {
      this.isTrial = A;
    }

    public int GetDaysRemaining()
    {
      return this.daysRemaining;
    }

    public void SetDaysRemaining(int A)
    {
      this.daysRemaining = A;
    }

    public LicenceStatus GetStatus()
    {
      return this.status;
    }

    public void SetStatus(LicenceStatus A)
    {
      this.status = A;
    }
  }
}
