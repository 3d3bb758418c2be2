namespace Jalrelix.ClientConventions
{
    using System.Linq.Expressions;
    using Helpers.Reflection;

    /// <summary>
    /// Names the indexed field of an expression, and the sub-fields that hold it lower-cased, split
    /// into words, or analyzed for a language.
    /// </summary>
    public class FieldNameConvention
    {
        private const string LowercaseField = "lowercase";
        private const string StandardField = "standard";

        /// <summary>
        /// The field path. A GeoLocation field gets the "$$geo" suffix under which
        /// IncludeTypeNameInGeoLocationFieldNamesInterceptor indexes it.
        /// </summary>
        public virtual string GetFieldName(Expression fieldSelector)
        {
            var fieldPath = fieldSelector.GetFieldPath();
            if (typeof(GeoLocation).IsAssignableFrom(fieldSelector.GetReturnType()))
            {
                return fieldPath + "$$geo";
            }

            return fieldPath;
        }

        public string GetFieldNameForLowercase(Expression fieldSelector)
        {
            return GetFieldName(fieldSelector) + "." + LowercaseField;
        }

        public string GetFieldNameForAnalyzed(Expression fieldSelector)
        {
            return GetFieldName(fieldSelector) + "." + StandardField;
        }

        /// <summary>
        /// The field analyzed for the language, or the standard one when the language has no
        /// field suffix.
        /// </summary>
        public string GetFieldNameForSearch(Expression fieldSelector, Language language)
        {
            if (language.FieldSuffix == null)
            {
                return GetFieldNameForAnalyzed(fieldSelector);
            }

            return GetFieldName(fieldSelector) + "." + language.FieldSuffix;
        }
    }
}
