/*
 * Wraps an index name and checks in the constructor that it is not null and is 1 to 100 characters
 * from \w, dot, comma or @. Every implicit conversion goes through Create, so the checks always
 * run. The name converts back to its string implicitly, and equality and hashing use that string.
 */
namespace Jalrelix.Api.Ids
{
    using System.Text.RegularExpressions;
    using Newtonsoft.Json;

    [JsonConverter(typeof(AsStringConverter))]
    public class IndexName
    {
        private readonly string validIdRegex = @"^[\w\.,@]{1,100}$";

        internal IndexName(string id)
        {
            if (id == null)
            {
                throw new InvalidIndexIdException(id, "Invalid index id. Id cannot be null: " + id + ".");
            }

            // \w covers letters, digits and underscore, so "my_index.v2" passes while "my-index"
            // fails on the hyphen.
            if (!Regex.IsMatch(id, validIdRegex, RegexOptions.Compiled))
            {
                throw new InvalidIndexIdException(id, "Invalid index id. Maximum 100 word characters (letter, number, underscore, dot, comma): " + id + ".");
            }

            Id = id;
        }

        public string Id { get; private set; }

        public static implicit operator IndexName(int id)
        {
            return Create(id.ToString());
        }

        public static implicit operator IndexName(long id)
        {
            return Create(id.ToString());
        }

        public static implicit operator IndexName(string id)
        {
            return Create(id);
        }

        public static IndexName Create(string id)
        {
            return new IndexName(id);
        }

        public static implicit operator string(IndexName indexName)
        {
            if (indexName == null)
            {
                return null;
            }

            return indexName.Id;
        }

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            // An IndexName argument is compared by its Id and anything else is compared as is, so
            // an IndexName equals the plain string with the same text; a null argument gives
            // false.
            return Id.Equals((obj as IndexName)?.Id ?? obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
