/*
 * Pairs a document id with its type for multi-get. The converter adds nothing to the base, so the
 * pair is written as an object of its "_type" and "_id" properties, with null values kept.
 */
using Newtonsoft.Json;
using System;
using Jalrelix.Api.Ids;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(IdAndTypeConverter))]
    public class IdAndType
    {
        [JsonProperty("_type")]
        public TypeName Type { get; set; }

        [JsonProperty("_id")]
        public DocumentId Id { get; set; }

        public IdAndType(DocumentId id, TypeName type)
        {
            Id = id;
            Type = type;
        }
    }

    internal class IdAndTypeConverter : CustomWriteConverterBase<IdAndType>
    {
    }
}
