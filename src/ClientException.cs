namespace Jalrelix
{
    using System;

    /// <summary>
    /// Base of the exceptions the client raises itself, as opposed to errors from the server.
    /// </summary>
    [Serializable]
    public class ClientException : ApplicationException
    {
        public ClientException()
        {
        }

        public ClientException(string message)
            : base(message)
        {
        }

        public ClientException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
