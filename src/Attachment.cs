using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix
{
    /// <summary>
    /// A file for a field mapped as "attachment": its bytes, written base64-encoded as
    /// {"content": "..."}.
    /// </summary>
    public class Attachment : ICustomContractIgnored
    {
        public Attachment(byte[] content)
        {
            Content = content;
        }

        [JsonProperty("content")]
        public byte[] Content { get; private set; }
    }
}
