namespace Jalrelix.Connection
{
    ///<summary>
    ///  HttpVerbs is an enumeration that defines the different Http
    ///  request methods available to RESTFul services
    ///</summary>
    public enum HttpVerbs
    {
        /// <summary>
        /// CreateRequest receives one of these; underlying values follow this order.
        /// </summary>
        Get,
        Head,
        Post,
        Put,
        Delete,
        Trace,
        Options,
        Connect
    }
}
