/*
 * Deserialises the data object of a licence check reply. valid_to is nullable, so an absent or
 * null value stays null, while a missing count leaves 0.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace syneRio
{
  /// <summary>
  /// Used to deserialize a data payload.
  /// </summary>
  internal sealed class LicenceData
  {
    private long? validTo;
    private int count;

    public LicenceData()
    {
    }

    [JsonProperty("valid_to")]
    public long? ValidTo
    {
      get
      {
        return this.validTo;
      }
      set
      {
        this.validTo = value;
      }
    }

    [JsonProperty("count")]
    public int Count
    {
      get
      {
        return this.count;
      }
      set
      {
        this.count = value;
      }
    }
  }
}
