/*
 * Carries two strings that Newtonsoft.Json reads and writes under the JSON keys message_type and
 * message.
 */
using Newtonsoft.Json;

namespace syneRio
{
    internal sealed class ZoneMessage
    {
        [JsonProperty("message_type")]
        public string MessageType { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }

        public ZoneMessage()
        {

        }
    }
}
