/*
 * Request body for a multi-get, holding the id/type pairs to fetch. Its converter writes them
 * under "docs" rather than the property's "ids" name, giving
 * {"docs":[{"_type":...,"_id":...},...]}, with each pair written by IdAndTypeConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.Json;
using Jalrelix.Api.Querying;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(MultiGetRequestBodyConverter))]
    public class MultiGetRequestBody
    {
        public MultiGetRequestBody(IEnumerable<IdAndType> idAndTypes)
        {
            // The sequence is not enumerated until the body is written.
            this.Ids = idAndTypes;
        }

		[JsonProperty("ids", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<IdAndType> Ids { get; private set; }
    }

    internal class MultiGetRequestBodyConverter : CustomWriteConverterBase<MultiGetRequestBody>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var body = (MultiGetRequestBody)value;
            writer.WriteStartObject();
            writer.WritePropertyName("docs");
            WriteArrayValues(writer, body.Ids, serializer);
			writer.WriteEndObject();
		}
    }
}
