/*
 * Adds a StripHtml convention for string fields that removes HTML from the value before it is
 * serialized, passing null through unchanged.
 */
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;

namespace Jalrelix.ClientConventions
{
    public static class FieldConventionBuilderExtensions
    {
        public static FieldConventionBuilder<string> StripHtml(this FieldConventionBuilder<string> conventionBuilder)
        {
            conventionBuilder.ConvertBeforeSerializing(x => x.IsNotNull() ? x.StripHtml() : null);
            return conventionBuilder;
        }
    }
}
