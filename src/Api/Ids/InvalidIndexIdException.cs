namespace Jalrelix.Api.Ids
{
    using System;

    /// <summary>
    /// Thrown when a index id does not follow the rules for index ids.
    /// </summary>
    [Serializable]
    public class InvalidIndexIdException : ClientException
    {
        public InvalidIndexIdException(string id, string message)
            : base(message)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
