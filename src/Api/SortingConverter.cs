/*
 * Writes a Sorting wrapped in an object named by its property name. Order maps to asc or desc and
 * missing maps to _first or _last; each is written only when set.
 */
using Newtonsoft.Json;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    internal class SortingConverter : WrappedInPropertyConverter<Sorting>
    {
        protected override void WriteNonIgnoredProperties(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var sorting = (Sorting)value;

            if (sorting.Order.IsNotNull())
            {
                writer.WritePropertyName("order");
                // Any order other than Ascending writes desc.
                if (sorting.Order.Value == SortOrder.Ascending)
                {
                    writer.WriteValue("asc");
                }
                else
                {
                    writer.WriteValue("desc");
                }
            }

            if(sorting.Missing.IsNotNull())
            {
                writer.WritePropertyName("missing");

                // Any missing value other than First writes _last.
                if(sorting.Missing.Value == SortMissing.First)
                {
                    writer.WriteValue("_first");
                }
                else
                {
                    writer.WriteValue("_last");
                }
            }
        }
    }
}
