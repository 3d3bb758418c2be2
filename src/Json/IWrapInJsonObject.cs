/*
 * Supplies the property name under which a value is wrapped in a JSON object.
 */
namespace Jalrelix.Json
{
    public interface IWrapInJsonObject
    {
        string JsonPropertyName { get; }
    }
}
