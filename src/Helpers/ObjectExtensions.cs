using System;
using System.Collections.Generic;

namespace Jalrelix.Helpers
{
    public static class ObjectExtensions
    {
        public static bool IsNull(this object value)
        {
            return value == null;
        }

        public static bool IsNotNull(this object value)
        {
            return value != null;
        }

        /// <summary>
        /// True for null too, since null is no T.
        /// </summary>
        public static bool IsNot<T>(this object value)
        {
            return !(value is T);
        }

        public static void ValidateNotNullArgument(this object value, string argumentName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        /// <summary>
        /// The runtime type first, then its base types up to object, then every interface it
        /// implements.
        /// </summary>
        public static IEnumerable<Type> GetObjectTypesAndInterfaces(this object value)
        {
            for (var type = value.GetType(); type != null; type = type.BaseType)
            {
                yield return type;
            }

            foreach (var interfaceType in value.GetType().GetInterfaces())
            {
                yield return interfaceType;
            }
        }
    }
}
