/*
 * Creates a JSON request for a given URL and HTTP verb.
 */
namespace Jalrelix.Connection
{
    public interface IJsonRequestFactory
    {
        IJsonRequest CreateRequest(string url, HttpVerbs method);
    }
}
