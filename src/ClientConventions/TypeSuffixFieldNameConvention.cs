namespace Jalrelix.ClientConventions
{
    using System.Linq.Expressions;
    using Helpers.Reflection;

    /// <summary>
    /// The default field name for an expression appends the type suffix to enable search on the correct typed field
    /// </summary>
    public class TypeSuffixFieldNameConvention : FieldNameConvention
    {
        /// <summary>
        /// The suffix is picked from the selector's return type, so same-named fields of different
        /// types map to different names.
        /// </summary>
        public override string GetFieldName(Expression fieldSelector)
        {
            var fieldType = fieldSelector.GetReturnType();

            var fieldPath = base.GetFieldName(fieldSelector);

            return TypeSuffix.GetSuffixedFieldName(fieldPath, fieldType);
        }
    }
}
