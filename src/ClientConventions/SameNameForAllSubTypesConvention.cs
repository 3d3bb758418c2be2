/*
 * Gives one base type's full name to that type and to every type assignable to it, and defers all
 * other types to a fallback convention.
 */
using System;
using Jalrelix.Helpers;

namespace Jalrelix.ClientConventions
{
    public class SameNameForAllSubTypesConvention : ITypeNameConvention
    {
        private Type baseType;
        private ITypeNameConvention fallbackConvention;

        public SameNameForAllSubTypesConvention(Type baseType, ITypeNameConvention fallbackConvention)
        {
            // Both arguments are required; the IsNull checks throw ArgumentNullException for
            // either one.
            if (baseType.IsNull()) throw new ArgumentNullException("baseType");
            if (fallbackConvention.IsNull()) throw new ArgumentNullException("fallbackConvention");

            this.baseType = baseType;
            this.fallbackConvention = fallbackConvention;
        }

        public string GetTypeName(Type type)
        {
            // IsAssignableFrom is true for the base type itself and for its subtypes, so Dog and
            // Cat deriving from Animal both get Animal's full name.
            if (baseType.IsAssignableFrom(type))
            {
                return baseType.FullName;
            }

            return fallbackConvention.GetTypeName(type);
        }
    }
}
