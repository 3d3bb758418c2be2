using System;
using System.Text.RegularExpressions;

namespace Jalrelix.ClientConventions
{
    /// <summary>
    /// The type's full name, with any character a type name may not hold, such as the '+' of a
    /// nested type, replaced by '_'.
    /// </summary>
    public class DefaultTypeNameConvention : ITypeNameConvention
    {
        private static readonly Regex InvalidCharactersRx = new Regex(@"[^\w\.,]", RegexOptions.Compiled);

        public string GetTypeName(Type type)
        {
            return InvalidCharactersRx.Replace(type.FullName, "_");
        }
    }
}
