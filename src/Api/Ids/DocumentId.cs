/*
 * Wraps a document id string and checks it when it is built; implicit conversions from numbers,
 * GUIDs, dates and strings all pass through Create and the internal constructor, so every route
 * gets the same checks. A null id is accepted and stored as null, the empty string is rejected,
 * and any other text must be 1 to 100 non-whitespace characters. The instance converts back to its
 * string implicitly, and equality and hashing use that string. The class carries AsStringConverter
 * as its JSON converter.
 */
namespace Jalrelix.Api.Ids
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using Newtonsoft.Json;

    [JsonConverter(typeof(AsStringConverter))]
    public class DocumentId
    {
        private readonly string validIdRegex = @"^[^\s]{1,100}$";

        internal DocumentId(string id)
        {
            // A null id is kept rather than rejected, so a DocumentId may wrap null; ToString then
            // returns null and GetHashCode returns 0.
            if (id == null)
            {
                Id = id;
                return;
            }

            if (id == string.Empty)
            {
                throw new InvalidDocumentIdException(id, "Invalid document id. The id cannot be empty.");
            }

            // "doc-1" passes, "doc 1" fails because of the space, and a 101-character id fails on
            // length.
            if (!Regex.IsMatch(id, validIdRegex, RegexOptions.Compiled))
            {
                throw new InvalidDocumentIdException(id, "Invalid document id. Maximum 100 non whitespace characters: " + id + ".");
            }
            
            Id = id;
        }

        private string Id { get; set; }

        /// <summary>
        /// Numbers are converted with ToString() under the current culture. The resulting text must
        /// still match the pattern.
        /// </summary>
        public static implicit operator DocumentId(int id)
        {
            return Create(id.ToString());
        }

        public static implicit operator DocumentId(Guid id)
        {
            return Create(id.ToString());
        }

        public static implicit operator DocumentId(long id)
        {
            return Create(id.ToString());
        }

        public static implicit operator DocumentId(double id)
        {
            return Create(id.ToString());
        }

        public static implicit operator DocumentId(float id)
        {
            return Create(id.ToString());
        }

        /// <summary>
        /// Dates are written without whitespace, e.g. "20120101T000000.0000000".
        /// </summary>
        public static implicit operator DocumentId(DateTime id)
        {
            return Create(id.ToString("yyyyMMdd'T'HHmmss.fffffff", CultureInfo.InvariantCulture));
        }

        public static implicit operator DocumentId(string id)
        {
            return Create(id);
        }

        public static DocumentId Create(string id)
        {
            return new DocumentId(id);
        }

        public static implicit operator string(DocumentId documentId)
        {
            if (documentId == null)
            {
                return null;
            }

            return documentId.Id;
        }

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            // The wrapped text is compared through object.Equals, so DocumentId("42") equals
            // another DocumentId("42") and also the plain string "42", and two instances wrapping
            // null are equal.
            return obj != null && Equals(Id, obj is DocumentId ? ((DocumentId)obj).Id : obj);
        }

        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }
    }
}
