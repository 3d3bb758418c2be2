/*
 * Wraps a type name and checks in the constructor that it is not null and is 1 to 100 characters
 * from \w, dot or comma. Unlike IndexName, @ is not allowed. Implicit conversions from numbers,
 * dates and strings all go through Create, so every value is checked; the name converts back to
 * its string implicitly, and equality and hashing use that string.
 */
namespace Jalrelix.Api.Ids
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using Newtonsoft.Json;

    [JsonConverter(typeof(AsStringConverter))]
    public class TypeName
    {
        private readonly string validIdRegex = @"^[\w\.,]{1,100}$";

        internal TypeName(string id)
        {
            if (id == null)
            {
                throw new InvalidTypeIdException(id, "Invalid type id. Id cannot be null: " + id + ".");
            }

            // "Article.Page" passes, while "Article@x" and "Article Page" fail.
            if (!Regex.IsMatch(id, validIdRegex, RegexOptions.Compiled))
            {
                throw new InvalidTypeIdException(id, "Invalid type id. Maximum 100  word characters (letter, number, underscore, dot, comma): " + id + ".");
            }
            
            Id = id;
        }

        public string Id { get; private set; }

        public static implicit operator TypeName(int id)
        {
            return Create(id.ToString());
        }

        public static implicit operator TypeName(long id)
        {
            return Create(id.ToString());
        }

        /// <summary>
        /// The number is formatted under the current culture; 1.5 becomes "1.5" or "1,5", and both
        /// pass because dot and comma are allowed, but a negative value such as -1.5 fails because
        /// of the minus sign.
        /// </summary>
        public static implicit operator TypeName(double id)
        {
            return Create(id.ToString());
        }

        public static implicit operator TypeName(float id)
        {
            return Create(id.ToString());
        }

        /// <summary>
        /// Dates are written with word characters and a dot only, e.g. "20120101T000000.0000000".
        /// </summary>
        public static implicit operator TypeName(DateTime id)
        {
            return Create(id.ToString("yyyyMMdd'T'HHmmss.fffffff", CultureInfo.InvariantCulture));
        }

        public static implicit operator TypeName(string id)
        {
            return Create(id);
        }

        public static TypeName Create(string id)
        {
            return new TypeName(id);
        }

        public static implicit operator string(TypeName typeName)
        {
            if (typeName == null)
            {
                return null;
            }

            return typeName.Id;
        }

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            // Another TypeName is compared by its Id and any other object as is, so
            // TypeName("Page") equals the string "Page"; a null argument gives false.
            return Id.Equals((obj as TypeName)?.Id ?? obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
