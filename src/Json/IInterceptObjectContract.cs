/*
 * Lets a type adjust a JSON object contract and return the contract to use.
 */
namespace Jalrelix.Json
{
    using Newtonsoft.Json.Serialization;

    public interface IInterceptObjectContract
    {
        JsonObjectContract ModifyContract(JsonObjectContract contract);
    }
}
