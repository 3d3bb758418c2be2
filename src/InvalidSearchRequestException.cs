namespace Jalrelix
{
    using System;

    /// <summary>
    /// Thrown when the fluent search API is used in a way that cannot make a valid request.
    /// </summary>
    [Serializable]
    public class InvalidSearchRequestException : ClientException
    {
        public InvalidSearchRequestException(string message)
            : base(message)
        {
        }
    }
}
