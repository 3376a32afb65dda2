/*
 * Holds the five licence settings that LicenceMonitor's first constructor reads. Each one has a
 * getter and a same-named setter method instead of a property. All start as null or false until
 * set, and nothing here checks the values.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace syneRio
{
  internal sealed class ConnectionSettings
  {
    private string apiKey;
    private string productCode;
    private string licenceKey;
    private bool allowTrial;
    private bool skipValidation;

    public ConnectionSettings()
    {
    }

    public string ApiKey()
    {
      return this.apiKey;
    }

    public void ApiKey(string A)
    {
      this.apiKey = A;
    }

    public string ProductCode()
    {
      return this.productCode;
    }

    public void ProductCode(string A)
    {
      this.productCode = A;
    }

    public string LicenceKey()
    {
      return this.licenceKey;
    }

    public void LicenceKey(string A)
    {
      this.licenceKey = A;
    }

    public bool AllowTrial()
    {
      return this.allowTrial;
    }

    public void AllowTrial(bool A)
    {
      this.allowTrial = A;
    }

    public bool SkipValidation()
    {
      return this.skipValidation;
    }

    public void SkipValidation(bool A)
    {
      this.skipValidation = A;
    }
  }
}
