/*
 * Holds the settings of a more_like_this query and writes them as {"more_like_this":{...}}. The
 * like text is always written. List settings appear only when they are non-empty, and each
 * nullable number only when it is set, so unset options never appear in the JSON. The boost
 * inherited from BoostableQuery is written last.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Queries
{
    [JsonConverter(typeof(MoreLikeThisQueryConverter))]
    public class MoreLikeThisQuery : BoostableQuery, IHasFieldsQuery
    {
        /// <summary>
        /// Fields and StopWords start as empty lists with no public setter, so callers fill them in
        /// place. likeText is stored unchecked and may be null.
        /// </summary>
        public MoreLikeThisQuery(string likeText)
        {
            LikeText = likeText;
            Fields = new List<string>();
            StopWords = new List<string>();
        }

        public string LikeText { get; private set; }

        public IList<string> Fields { get; private set; }

        public int? MinTermFreq { get; set; }

        public int? MaxQueryTerms { get; set; }

        public double? PercentTermsToMatch { get; set; }

        public int? MinDocFreq { get; set; }

        public int? MaxDocFreq { get; set; }

        public IList<string> StopWords { get; private set; }

        public int? MinWordLen { get; set; }

        public int? MaxWordLen { get; set; }
    }

    internal class MoreLikeThisQueryConverter : CustomWriteConverterBase<MoreLikeThisQuery>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Null gives JSON null. Unlike the custom_filters_score converter, there is no type
            // check before the cast.
            if (value.IsNull())
            {
                writer.WriteNull();
                return;
            }

            var likeThisQuery = (MoreLikeThisQuery)value;

            writer.WriteStartObject();
            writer.WritePropertyName("more_like_this");
            writer.WriteStartObject();

            writer.WritePropertyName("like_text");
            // Written even when LikeText is null, in which case it appears as a JSON null.
            writer.WriteValue(likeThisQuery.LikeText);

            // Empty lists are skipped, so a query with no field names writes no fields key at all.
            if (likeThisQuery.Fields.Count > 0)
            {
                writer.WritePropertyName("fields");
                WriteArrayValues(writer, likeThisQuery.Fields, serializer);
            }

            // Each optional number below follows the same rule: MinTermFreq = 2 writes
            // "min_term_freq":2, while null writes nothing.
            if (likeThisQuery.MinTermFreq != null)
            {
                writer.WritePropertyName("min_term_freq");
                writer.WriteValue(likeThisQuery.MinTermFreq.Value);
            }

            if (likeThisQuery.MaxQueryTerms != null)
            {
                writer.WritePropertyName("max_query_terms");
                writer.WriteValue(likeThisQuery.MaxQueryTerms.Value);
            }

            if (likeThisQuery.PercentTermsToMatch != null)
            {
                writer.WritePropertyName("percent_terms_to_match");
                writer.WriteValue(likeThisQuery.PercentTermsToMatch.Value);
            }

            if (likeThisQuery.MinDocFreq != null)
            {
                writer.WritePropertyName("min_doc_freq");
                writer.WriteValue(likeThisQuery.MinDocFreq.Value);
            }

            if (likeThisQuery.MaxDocFreq != null)
            {
                writer.WritePropertyName("max_doc_freq");
                writer.WriteValue(likeThisQuery.MaxDocFreq.Value);
            }

            if (likeThisQuery.StopWords.Count > 0)
            {
                writer.WritePropertyName("stop_words");
                WriteArrayValues(writer, likeThisQuery.StopWords, serializer);
            }

            if (likeThisQuery.MinWordLen != null)
            {
                writer.WritePropertyName("min_word_len");
                writer.WriteValue(likeThisQuery.MinWordLen.Value);
            }

            if (likeThisQuery.MaxWordLen != null)
            {
                writer.WritePropertyName("max_word_len");
                writer.WriteValue(likeThisQuery.MaxWordLen.Value);
            }

            // Boost is written here by hand because this converter replaces the default contract,
            // so the JsonProperty attribute on Boost has no effect for this type.
            if (likeThisQuery.Boost != null)
            {
                writer.WritePropertyName("boost");
                writer.WriteValue(likeThisQuery.Boost.Value);
            }

            // Closes the inner settings object, then the outer wrapper.
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
    }
}
