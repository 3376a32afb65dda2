/*
 * Maps a licence check reply from JSON through Newtonsoft.Json using the names message, error_code
 * and data, where data nests a LicenceData object. Members missing from the JSON stay null.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace syneRio
{
  internal sealed class LicenceCheckResponse
  {
    private string checkMessage;
    private string checkErrorCode;
    private LicenceData checkData;

    public LicenceCheckResponse()
    {
    }

    [JsonProperty("message")]
    public string CheckMessage
    {
      get
      {
        return this.checkMessage;
      }
      set
      {
        this.checkMessage = value;
      }
    }

    [JsonProperty("error_code")]
    public string CheckErrorCode
    {
      get
      {
        return this.checkErrorCode;
      }
      set
      {
        this.checkErrorCode = value;
      }
    }

    [JsonProperty("data")]
    public LicenceData CheckData
    {
      get
      {
        return this.checkData;
      }
      set
      {
        this.checkData = value;
      }
    }
  }
}
