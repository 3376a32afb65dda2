/*
 * Deserialises one token entry of a LicenceResponse, mapping o_auth_id, access_token, expires_at
 * and region from JSON. expires_at is a nullable long, so a missing or null value stays null
 * rather than becoming 0. The string members stay null when absent.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;

namespace syneRio
{
  /// <summary>
  /// Used to deserialize a data payload.
  /// </summary>
  internal sealed class LicenceToken
  {
    private string oAuthId;
    private string accessToken;
    private long? expiresAt;
    private string region;

    public LicenceToken()
    {
    }

    [JsonProperty("o_auth_id")]
    public string OAuthId
    {
      get
      {
        return this.oAuthId;
      }
      set
      {
        this.oAuthId = value;
      }
    }

    [JsonProperty("access_token")]
    public string AccessToken
    {
      get
      {
        return this.accessToken;
      }
      set
      {
        this.accessToken = value;
      }
    }

    [JsonProperty("expires_at")]
    public long? ExpiresAt
    {
      get
      {
        return this.expiresAt;
      }
      set
      {
        this.expiresAt = value;
      }
    }

    [JsonProperty("region")]
    public string Region
    {
      get
      {
        return this.region;
      }
      set
      {
        this.region = value;
      }
    }
  }
}
