namespace Jalrelix.Api.Querying.Queries
{
    using Json;
    using Newtonsoft.Json;

    /// <summary>
    /// Writes the query string like QueryStringQuery, with the field list added as "fields".
    /// </summary>
    internal class MultiFieldQueryStringQueryConverter : WrappedInPropertyConverter<MultiFieldQueryStringQuery>
    {
        protected override void WriteNonIgnoredProperties(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteNonIgnoredProperties(writer, value, serializer);
            writer.WritePropertyName("fields");
            WriteArrayValues(writer, ((MultiFieldQueryStringQuery)value).Fields, serializer);
        }
    }
}
