namespace Jalrelix.Connection
{
    ///<summary>
    ///  Represents a Json Request
    ///</summary>
    public interface IJsonRequest
    {
        /// <summary>
        /// Sets a unnamed string which is added to the request body.
        /// </summary>
        /// <param name="body"></param>
        void WriteBody(string body);

        /// <summary>
        /// Gets the response as string json
        /// </summary>
        string GetResponse();
    }
}
