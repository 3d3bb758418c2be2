using System.IO;
using System.Net;
using System.Text;

namespace Jalrelix.Connection
{
    /// <summary>
    /// One HTTP request with a UTF-8 JSON body. An error status reaches the caller as the
    /// WebException that HttpWebRequest throws, with the server's response in it.
    /// </summary>
    public class JsonRequest : IJsonRequest
    {
        private readonly HttpWebRequest request;
        private string body;

        public JsonRequest(string url, HttpVerbs method, ICredentials credentials)
        {
            request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method.ToString().ToUpperInvariant();
            request.ContentType = "application/json";
            request.Credentials = credentials;
        }

        public void WriteBody(string body)
        {
            this.body = body;
        }

        public string GetResponse()
        {
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
