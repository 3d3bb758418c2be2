/*
 * A filter holding a script text in its "script" property; it reports "script" as its wrapping
 * property name to the WrappedInPropertyConverter set on the class.
 */
namespace Jalrelix.Api.Querying.Filters
{
    using Json;
    using Newtonsoft.Json;

    [JsonConverter(typeof(WrappedInPropertyConverter<ScriptFilter>))]
    public class ScriptFilter : Filter, IWrapInJsonObject
    {
        public ScriptFilter(string script)
        {
            Script = script;
        }

        [JsonProperty("script")]
        public string Script { get; set; }

        string IWrapInJsonObject.JsonPropertyName
        {
            get { return "script"; }
        }
    }
}
