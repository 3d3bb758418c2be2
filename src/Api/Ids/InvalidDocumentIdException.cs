namespace Jalrelix.Api.Ids
{
    using System;

    /// <summary>
    /// Thrown when a document id does not follow the rules for document ids.
    /// </summary>
    [Serializable]
    public class InvalidDocumentIdException : ClientException
    {
        public InvalidDocumentIdException(string id, string message)
            : base(message)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
