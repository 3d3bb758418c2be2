/*
 * Builds a new JsonRequest for each URL and HTTP verb, passing null as its third constructor
 * argument; the method is virtual so a subclass can build other requests.
 */
using Jalrelix.Connection;

namespace Jalrelix.Connection
{
	public class JsonRequestFactory : IJsonRequestFactory
	{
		public virtual IJsonRequest CreateRequest(string url, HttpVerbs method)
		{
			return new JsonRequest(url, method, null);
		}
	}
}
