using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using Jalrelix.Api;

namespace Jalrelix
{
    /// <summary>
    /// PreSearch runs once before the request is sent; PostSearch then runs for each returned hit,
    /// with the raw JSON of that hit.
    /// </summary>
    public interface IProjectionProcessor
    {
        /// <summary>
        /// Used to translate the specified expression into a valid expression to be used within the scope of `SearchRequestBody.Select` 
        /// </summary>
        /// <param name="searchRequestBody">
        /// Contains all the query, filter etc. parameters in a the intermediate object model
        /// </param>
        Expression PreSearch(Expression selector,
                             SearchRequestBody searchRequestBody,
                             IClientConventions clientConventions,
                             Language language);
        
        /// <summary>
        /// Allows processing of search results before the projected result will be returned to the consumer of the client.
        /// </summary>
        /// <param name="executable">
        /// A ward-able delegate to be called within the result expression.
        /// </param>
        /// <param name="searchHit">
        /// Unparsed (does not include meta data in _source field) search hit document. This parameter is 
        /// used to bind corresponding results to the executable delegate to allow post parse processing
        /// </param>
        Expression PostSearch(Expression executable,
                              SearchHit<JObject> searchHit,
                              IClientConventions clientConventions,
                              Language language);
    }
}
