/*
 * Maps a field's .NET type to one of four name suffixes and appends it to the field name. Types
 * without an entry leave the name as it is. Example: "Age" of type int? becomes "Age$$number",
 * while a decimal or short field stays "Age".
 */
using System;
using System.Collections.Generic;
using Jalrelix.Helpers;

namespace Jalrelix
{
    public class TypeSuffix
    {
        public const string String = "$$string";
        public const string Number = "$$number";
        public const string Bool = "$$bool";
        public const string Date = "$$date";

        public static string GetSuffixedFieldName(string originalFieldName, Type typeOfField)
        {
            typeOfField.ValidateNotNullArgument("typeOfField");

            // Lookup is by exact type, so enums, derived types and unlisted numeric types such as
            // short get no suffix.
            if (suffixes.ContainsKey(typeOfField) == true)
            {
                return originalFieldName +  suffixes[typeOfField];
            }

            return originalFieldName;
        }

        /// <summary>
        /// Nullable and non-nullable forms share one suffix, so int and int? fields with the same
        /// name get the same suffixed name.
        /// </summary>
        private static Dictionary<Type, string> suffixes = new Dictionary<Type, string>
        {
            { typeof(string), String },

            { typeof(DateTime), Date },
            { typeof(DateTime?), Date },

            { typeof(bool), Bool },
            { typeof(bool?), Bool },

            { typeof(int), Number },
            { typeof(int?), Number },
            { typeof(float), Number },
            { typeof(float?), Number },
            { typeof(double), Number },
            { typeof(double?), Number },
            { typeof(long), Number },
            { typeof(long?), Number }
        };
    }
}
