/*
 * Writes a custom_filters_score query and each of its filter/boost pairs. The query converter
 * writes the wrapped query first, then the filters array, then an optional score_mode. The full
 * shape is
 * {"custom_filters_score":{"query":...,"filters":[{"filter":...,"boost":2.0}],"score_mode":"max"}}.
 */
using Newtonsoft.Json;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Queries
{
    internal class CustomFiltersScoreQueryConverter : CustomWriteConverterBase<CustomFiltersScoreQuery>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null or non-matching value yields JSON null instead of an error.
            if (value.IsNull() || value.IsNot<CustomFiltersScoreQuery>())
            {
                writer.WriteNull();
                return;
            }

            var query = (CustomFiltersScoreQuery)value;

            writer.WriteStartObject();
            writer.WritePropertyName("custom_filters_score");

            writer.WriteStartObject();

            writer.WritePropertyName("query");
            serializer.Serialize(writer, query.Query);

            // The filters array is written even when it is empty.
            writer.WritePropertyName("filters");
            WriteArrayValues(writer, query.Filters, serializer);

            if (query.ScoreMode.HasValue)
            {
                writer.WritePropertyName("score_mode");
                string mode = null;
                // Maps each enum value to its short name in the JSON, so Average becomes "avg". A
                // value outside these four leaves mode null, and score_mode is then written as
                // null.
                switch (query.ScoreMode.Value)
                {
                    case CustomFiltersScoreMode.First:
                        mode = "first";
                        break;
                    case CustomFiltersScoreMode.Max:
                        mode = "max";
                        break;
                    case CustomFiltersScoreMode.Total:
                        mode = "total";
                        break;
                    case CustomFiltersScoreMode.Average:
                        mode = "avg";
                        break;
                }
                writer.WriteValue(mode);
            }

            writer.WriteEndObject();

            writer.WriteEndObject();
        }
    }

    internal class FilterBoostConverter : CustomWriteConverterBase<FilterBoost>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The same null and type guard as the query converter.
            if (value.IsNull() || value.IsNot<FilterBoost>())
            {
                writer.WriteNull();
                return;
            }

            var filterBoost = (FilterBoost)value;

            writer.WriteStartObject();

            writer.WritePropertyName("filter");
            serializer.Serialize(writer, filterBoost.Filter);

            writer.WritePropertyName("boost");
            // The boost is always written, as a plain number.
            writer.WriteValue(filterBoost.Boost);

            writer.WriteEndObject();
        }
    }
}
