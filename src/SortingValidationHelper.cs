/*
 * Checks a sort field selector before a sort is added. The selector's result type must be in a
 * fixed set of primitives, DateTime, their nullable forms and string. A string field may not be
 * combined with a SortMissing setting. Failures throw NotSupportedException with a message that
 * includes the expression text.
 */
using Jalrelix.Api;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using Jalrelix.Helpers;

namespace Jalrelix
{
    internal static class SortingValidationHelper
    {
        internal static void ValidateSortingExpression<TSource, TProperty>(Expression<Func<TSource, TProperty>> fieldSelector, SortMissing? sortMissing)
        {
            // The type check runs first, so an unsupported type is reported even when sortMissing
            // would also be rejected.
            ValidateSupportedType(fieldSelector);
            // Any non-null sortMissing on a string field is refused, whatever SortMissing value it
            // holds.
            if (typeof(TProperty) == typeof(string) && sortMissing.IsNotNull() == true)
            {
                StringBuilder errorMessageBuilder = new StringBuilder();
                errorMessageBuilder.Append("Sorting on string fields does not support SortMissing.");
                errorMessageBuilder.Append(" The violating expression is {0}.");
                string errorMessage = string.Format(errorMessageBuilder.ToString(), fieldSelector);

                throw new NotSupportedException(errorMessage);
            }
        }

        private static void ValidateSupportedType<TSource, TProperty>(Expression<Func<TSource, TProperty>> fieldSelector)
        {
            // The test uses the exact static type TProperty, so decimal, byte, enums and any other
            // type not listed are refused.
            if (IsSortableType(typeof(TProperty)) == false)
            {
                StringBuilder errorMessageBuilder = new StringBuilder();
                errorMessageBuilder.Append("Sorting by expressions of type {0} is not supported.");
                errorMessageBuilder.Append(" Change the sorting expression {1}.");
                errorMessageBuilder.Append(" Supported types to sort by are native value types such as int, DateTime, nullable versions of the same and strings.");
                string errorMessage = string.Format(errorMessageBuilder.ToString(), typeof(TProperty).FullName, fieldSelector);

                throw new NotSupportedException(errorMessage);
            }
        }
            
        /// <summary>
        /// HashSet lookup by exact Type; a derived type or an unlisted nullable form does not
        /// match.
        /// </summary>
        private static bool IsSortableType(Type type)
        {
            return sortableTypes.Contains(type);
        }

        /// <summary>
        /// Static field initialized before its first use, even though it is declared below the
        /// methods that read it.
        /// </summary>
        private static HashSet<Type> sortableTypes = new HashSet<Type>
        {
            typeof(string),
            typeof(int),
            typeof(int?),
            typeof(DateTime),
            typeof(DateTime?),
            typeof(double),
            typeof(double?),
            typeof(float),
            typeof(float?),
            typeof(short),
            typeof(short?),
            typeof(long),
            typeof(long?),
            typeof(bool),
            typeof(bool?)
        };
    }
}
