/*
 * Wraps the messages list of a JSON reply as ZoneMessage items. The constructor starts with an
 * empty list, so Messages is not null when the JSON lacks it.
 */
using Crestron.SimplSharp;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace syneRio
{
  internal sealed class MessageListResponse
  {
    private List<ZoneMessage> messages;

    public MessageListResponse()
    {
      this.Messages = new List<ZoneMessage>();
    }

    [JsonProperty("messages")]
    public List<ZoneMessage> Messages
    {
      get
      {
        return this.messages;
      }
      set
      {
        this.messages = value;
      }
    }
  }
}
