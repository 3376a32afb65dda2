/*
 * Holds a licence snapshot: status, grace period, trial flag, the time it was checked, the time it
 * expires, and the token list. Each value has a getter and a same-named setter method. The
 * DateTime fields are DateTime.MinValue until set. Tokens returns the stored list itself, so
 * changes made through it affect this object.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace syneRio
{
  internal sealed class LicenceState
  {
    private LicenceStatus status;
    private int gracePeriod;
    private bool isTrial;
    private DateTime checkedAt;
    private DateTime expiresOn;
    private List<LicenceToken> tokens;

    public LicenceState()
    {
    }

    public LicenceStatus Status()
    {
      return this.status;
    }

    public void Status(LicenceStatus A)
    {
      this.status = A;
    }

    public int GracePeriod()
    {
      return this.gracePeriod;
    }

    public void GracePeriod(int A)
    {
      this.gracePeriod = A;
    }

    public bool IsTrial()
    {
      return this.isTrial;
    }

    public void IsTrial(bool A)
    {
      this.isTrial = A;
    }

    public DateTime CheckedAt()
    {
      return this.checkedAt;
    }

    public void CheckedAt(DateTime A)
    {
      this.checkedAt = A;
    }

    public DateTime ExpiresOn()
    {
      return this.expiresOn;
    }

    public void ExpiresOn(DateTime A)
    {
      this.expiresOn = A;
    }

    public List<LicenceToken> Tokens()
    {
      return this.tokens;
    }

    public void Tokens(List<LicenceToken> A)
    {
      this.tokens = A;
    }
  }
}
