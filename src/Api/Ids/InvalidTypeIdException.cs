namespace Jalrelix.Api.Ids
{
    using System;

    /// <summary>
    /// Thrown when a type id does not follow the rules for type ids.
    /// </summary>
    [Serializable]
    public class InvalidTypeIdException : ClientException
    {
        public InvalidTypeIdException(string id, string message)
            : base(message)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
