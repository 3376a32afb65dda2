/*
 * Maps a licence reply whose data member is an array of LicenceToken objects, alongside message
 * and error_code strings. A reply without data leaves the array null.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace syneRio
{
  internal sealed class LicenceResponse
  {
    private LicenceToken[] data;
    private string message;
    private string errorCode;

    public LicenceResponse()
    {
    }

    [JsonProperty("data")]
    public LicenceToken[] Data
    {
      get
      {
        return this.data;
      }
      set
      {
        this.data = value;
      }
    }

    [JsonProperty("message")]
    public string Message
    {
      get
      {
        return this.message;
      }
      set
      {
        this.message = value;
      }
    }

    [JsonProperty("error_code")]
    public string ErrorCode
    {
      get
      {
        return this.errorCode;
      }
      set
      {
        this.errorCode = value;
      }
    }
  }
}
