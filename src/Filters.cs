/*
 * Supplies typed extension methods that each return a deferred filter description for a query: a
 * DelegateFilterBuilder holding a function from a field name to a concrete filter (term, range,
 * exists, prefix, script or geo), or a FilterExpression<T> holding a lambda over InRange. The
 * receiver value only selects an overload by its type. The field name reaches the filter through
 * the delegate's argument when the builder is invoked, so each filter, and any exception while
 * building it, is created at that point rather than at the call. Where the plain field name does
 * not fit, a method sets FieldNameMethod, which derives the name from an expression and the
 * conventions' FieldNameConvention. Case-insensitive methods pair a lowercased value with
 * GetFieldNameForLowercase, and contained-item methods join two names with a dot. GreaterThan,
 * LessThan, After and Before all reduce to the four-argument InRange, with one bound open and the
 * type's extreme value as the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Jalrelix.Api;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Filters;

namespace Jalrelix
{
    /// <summary>
    /// Overloads are grouped by receiver type (int, int?, double, double?, float, float?, long,
    /// long?, string, DateTime, DateTime?, bool, bool?, collections and GeoLocation), and each
    /// group repeats the same Match, InRange and Exists shapes with that group's value type.
    /// </summary>
    public static class Filters
    {
        /// <summary>
        /// Shared by the int and string MatchContained overloads: it builds a term filter and names
        /// the field "outer.inner". For example, if the collection expression resolves to "items"
        /// and the selector to "name", FieldNameMethod yields "items.name".
        /// </summary>
        private static DelegateFilterBuilder MatchContainedImplementation<T>(this IEnumerable<T> value, Expression fieldSelector, FieldFilterValue valueToMatch)
        {
            // The term value is captured here, while the field passed to the delegate is whatever
            // name FieldNameMethod produced for the calling expression.
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch))
            {
                FieldNameMethod = (expression, conventions) => 
                    String.Format("{0}.{1}", conventions.FieldNameConvention.GetFieldName(expression), conventions.FieldNameConvention.GetFieldName(fieldSelector))
            };
        }

        /// <summary>
        /// Produces an exact-term filter on the field; valueToMatch is captured by the closure and
        /// only read when the delegate runs.
        /// </summary>
        public static DelegateFilterBuilder Match(this int value, int valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        /// <summary>
        /// The bounds go straight to RangeFilter.Create, so whether they are inclusive is whatever
        /// that factory sets by default.
        /// </summary>
        public static DelegateFilterBuilder InRange(this int value, int from, int to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder InRange(this int value, int from, int to, bool includeLower, bool includeUpper)
        {
            return new DelegateFilterBuilder(field =>
            {
                // The inclusion flags are assigned after Create returns, so they override whatever
                // defaults Create put on the range.
                var rangeFilter = RangeFilter.Create(field, from, to);
                rangeFilter.IncludeLower = includeLower;
                rangeFilter.IncludeUpper = includeUpper;
                return rangeFilter;
            });
        }

        /// <summary>
        /// Expressed as a range with an exclusive lower bound and int.MaxValue as an inclusive
        /// upper bound: GreaterThan(5) becomes the interval (5, 2147483647].
        /// </summary>
        public static FilterExpression<int> GreaterThan(this int value, int greaterThanValue)
        {
            // The lambda calls the int overload of the four-argument InRange on its argument, so
            // this filter and an explicit InRange with the same bounds and flags are built the
            // same way.
            return new FilterExpression<int>(x => x.InRange(greaterThanValue, int.MaxValue, false, true));
        }

        /// <summary>
        /// Mirror of GreaterThan: LessThan(10) becomes [int.MinValue, 10), with an inclusive lower
        /// bound at the type minimum and an exclusive upper bound.
        /// </summary>
        public static FilterExpression<int> LessThan(this int value, int lessThanValue)
        {
            return new FilterExpression<int>(x => x.InRange(int.MinValue, lessThanValue, true, false));
        }

        /// <summary>
        /// Builds a filter that only tests for the field's presence; no value is involved.
        /// </summary>
        public static DelegateFilterBuilder Exists(this int value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        /// <summary>
        /// The selector is typed Func&lt;T, int&gt; so only int members of the element type can be
        /// chosen; naming is done by MatchContainedImplementation.
        /// </summary>
        public static DelegateFilterBuilder MatchContained<T>(this IEnumerable<T> value, Expression<Func<T, int>> fieldSelector, int valueToMatch)
        {
            return value.MatchContainedImplementation(fieldSelector, valueToMatch);
        }

        /// <summary>
        /// Nullable overloads still take a non-nullable value to match, so a term filter is never
        /// built with a null value from these methods.
        /// </summary>
        public static DelegateFilterBuilder Match(this int? value, int valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this int? value, int from, int to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder InRange(this int? value, int from, int to, bool includeLower, bool includeUpper)
        {
            return new DelegateFilterBuilder(field =>
            {
                var rangeFilter = RangeFilter.Create(field, from, to);
                rangeFilter.IncludeLower = includeLower;
                rangeFilter.IncludeUpper = includeUpper;
                return rangeFilter;
            });
        }

        public static DelegateFilterBuilder Exists(this int? value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        /// <summary>
        /// The lambda is typed over int? but still calls InRange with int bounds, giving the
        /// interval (greaterThanValue, int.MaxValue].
        /// </summary>
        public static FilterExpression<int?> GreaterThan(this int? value, int greaterThanValue)
        {
            return new FilterExpression<int?>(x => x.InRange(greaterThanValue, int.MaxValue, false, true));
        }

        public static FilterExpression<int?> LessThan(this int? value, int lessThanValue)
        {
            return new FilterExpression<int?>(x => x.InRange(int.MinValue, lessThanValue, true, false));
        }

        /// <summary>
        /// Double terms are matched exactly as given, so a value that differs only by
        /// floating-point rounding is a different term.
        /// </summary>
        public static DelegateFilterBuilder Match(this double value, double valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this double value, double from, double to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder Exists(this double value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        public static DelegateFilterBuilder InRange(this double value, double from, double to, bool includeLower, bool includeUpper)
        {
            return new DelegateFilterBuilder(field =>
            {
                var rangeFilter = RangeFilter.Create(field, from, to);
                rangeFilter.IncludeLower = includeLower;
                rangeFilter.IncludeUpper = includeUpper;
                return rangeFilter;
            });
        }

        /// <summary>
        /// Upper bound is double.MaxValue, inclusive. GreaterThan(1.5) yields (1.5,
        /// double.MaxValue], which leaves out positive infinity if the field can hold it.
        /// </summary>
        public static FilterExpression<double> GreaterThan(this double value, double greaterThanValue)
        {
            return new FilterExpression<double>(x => x.InRange(greaterThanValue, double.MaxValue, false, true));
        }

        /// <summary>
        /// Lower bound is double.MinValue, the most negative finite double, not negative infinity;
        /// LessThan(0) yields [double.MinValue, 0).
        /// </summary>
        public static FilterExpression<double> LessThan(this double value, double lessThanValue)
        {
            return new FilterExpression<double>(x => x.InRange(double.MinValue, lessThanValue, true, false));
        }

        public static DelegateFilterBuilder Match(this double? value, double valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this double? value, double from, double to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder Exists(this double? value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        public static DelegateFilterBuilder Match(this float value, float valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this float value, float from, float to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder Exists(this float value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        public static DelegateFilterBuilder Match(this float? value, float valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this float? value, float from, float to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder Exists(this float? value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        public static DelegateFilterBuilder Match(this long value, long valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this long value, long from, long to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder Exists(this long value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        public static DelegateFilterBuilder Match(this long? value, long valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this long? value, long from, long to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder Exists(this long? value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }
        
        /// <summary>
        /// The prefix is passed through unchanged, so this match is only case-sensitive if the
        /// indexed values keep their case.
        /// </summary>
        public static DelegateFilterBuilder Prefix(this string value, string prefix)
        {
            return new DelegateFilterBuilder(field => new PrefixFilter(field, prefix));
        }

        /// <summary>
        /// Lowercases the prefix and switches the field name to the lowercase variant from the
        /// conventions. Both halves are needed together: a lowercased prefix against the ordinary
        /// field, or an unchanged prefix against the lowercase field, would not pair the same
        /// casing on each side.
        /// </summary>
        public static DelegateFilterBuilder PrefixCaseInsensitive(this string value, string prefix)
        {
            return new DelegateFilterBuilder(field => new PrefixFilter(field, prefix.ToLowerInvariant()))
            {
                // FieldNameMethod replaces the default naming for this builder only, and receives
                // the member expression and the active conventions.
                FieldNameMethod = (expression, conventions) => conventions.FieldNameConvention.GetFieldNameForLowercase(expression)
            };
        }

        public static DelegateFilterBuilder Match(this string value, string valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        /// <summary>
        /// ToLowerInvariant runs inside the delegate, so a null valueToMatch throws
        /// NullReferenceException when the builder is invoked, not when this method is called.
        /// </summary>
        public static DelegateFilterBuilder MatchCaseInsensitive(this string value, string valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch.ToLowerInvariant()))
            {
                FieldNameMethod = (expression, conventions) => conventions.FieldNameConvention.GetFieldNameForLowercase(expression)
            };
        }

        public static DelegateFilterBuilder Exists(this string value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        /// <summary>
        /// String ranges take the bounds as given to RangeFilter.Create; how they are ordered,
        /// whether lexically or otherwise, is left to the range filter.
        /// </summary>
        public static DelegateFilterBuilder InRange(this string value, string from, string to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }
        
        /// <summary>
        /// Same as the int version but restricted to string members of the element type; the
        /// selector still goes through the shared dotted-name helper.
        /// </summary>
        public static DelegateFilterBuilder MatchContained<T>(this IEnumerable<T> value, Expression<Func<T, string>> fieldSelector, string valueToMatch)
        {
            return value.MatchContainedImplementation(fieldSelector, valueToMatch);
        }

        /// <summary>
        /// Unlike MatchContained, only the inner selector uses the lowercase field name, while the
        /// collection part keeps GetFieldName. With "items" and a selector on "name", the result is
        /// "items." followed by the lowercase-variant name for "name".
        /// </summary>
        public static DelegateFilterBuilder MatchContainedCaseInsensitive<T>(this IEnumerable<T> value, Expression<Func<T, string>> fieldSelector, string valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch.ToLowerInvariant()))
            {
                // The two names are joined with a literal dot by String.Format, so the convention
                // methods must return bare names without a trailing separator.
                FieldNameMethod = (expression, conventions) => 
                    String.Format("{0}.{1}", 
                        conventions.FieldNameConvention.GetFieldName(expression), 
                        conventions.FieldNameConvention.GetFieldNameForLowercase(fieldSelector))
            };
        }

        public static DelegateFilterBuilder Match(this DateTime value, DateTime valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder Exists(this DateTime value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        public static DelegateFilterBuilder InRange(this DateTime value, DateTime from, DateTime to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder InRange(this DateTime value, DateTime from, DateTime to, bool includeLower, bool includeUpper)
        {
            return new DelegateFilterBuilder(field =>
            {
                var rangeFilter = RangeFilter.Create(field, from, to);
                rangeFilter.IncludeLower = includeLower;
                rangeFilter.IncludeUpper = includeUpper;
                return rangeFilter;
            });
        }

        /// <summary>
        /// DateTime.MaxValue is the inclusive upper bound, so GreaterThan(t) covers every instant
        /// strictly after t up to the largest representable DateTime.
        /// </summary>
        public static FilterExpression<DateTime> GreaterThan(this DateTime value, DateTime greaterThanValue)
        {
            return new FilterExpression<DateTime>(x => x.InRange(greaterThanValue, DateTime.MaxValue, false, true));
        }

        /// <summary>
        /// After delegates to GreaterThan on the lambda argument, so both produce the same
        /// exclusive lower bound at greaterThanValue.
        /// </summary>
        public static FilterExpression<DateTime> After(this DateTime value, DateTime greaterThanValue)
        {
            return new FilterExpression<DateTime>(x => x.GreaterThan(greaterThanValue));
        }

        /// <summary>
        /// DateTime.MinValue is the inclusive lower bound; LessThan(t) covers everything from the
        /// earliest representable DateTime up to, but not including, t.
        /// </summary>
        public static FilterExpression<DateTime> LessThan(this DateTime value, DateTime lessThanValue)
        {
            return new FilterExpression<DateTime>(x => x.InRange(DateTime.MinValue, lessThanValue, true, false));
        }

        /// <summary>
        /// Before is the alias for LessThan and yields the same exclusive upper bound at
        /// lessThanValue.
        /// </summary>
        public static FilterExpression<DateTime> Before(this DateTime value, DateTime lessThanValue)
        {
            return new FilterExpression<DateTime>(x => x.LessThan(lessThanValue));
        }

        public static DelegateFilterBuilder Match(this DateTime? value, DateTime valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder InRange(this DateTime? value, DateTime from, DateTime to)
        {
            return new DelegateFilterBuilder(field => RangeFilter.Create(field, from, to));
        }

        public static DelegateFilterBuilder InRange(this DateTime? value, DateTime from, DateTime to, bool includeLower, bool includeUpper)
        {
            return new DelegateFilterBuilder(field =>
            {
                var rangeFilter = RangeFilter.Create(field, from, to);
                rangeFilter.IncludeLower = includeLower;
                rangeFilter.IncludeUpper = includeUpper;
                return rangeFilter;
            });
        }

        /// <summary>
        /// The nullable variant keeps non-nullable DateTime bounds, so the range sent is the same
        /// as for DateTime.
        /// </summary>
        public static FilterExpression<DateTime?> GreaterThan(this DateTime? value, DateTime greaterThanValue)
        {
            return new FilterExpression<DateTime?>(x => x.InRange(greaterThanValue, DateTime.MaxValue, false, true));
        }

        public static FilterExpression<DateTime?> After(this DateTime? value, DateTime greaterThanValue)
        {
            return new FilterExpression<DateTime?>(x => x.GreaterThan(greaterThanValue));
        }

        public static FilterExpression<DateTime?> LessThan(this DateTime? value, DateTime lessThanValue)
        {
            return new FilterExpression<DateTime?>(x => x.InRange(DateTime.MinValue, lessThanValue, true, false));
        }

        public static FilterExpression<DateTime?> Before(this DateTime? value, DateTime lessThanValue)
        {
            return new FilterExpression<DateTime?>(x => x.LessThan(lessThanValue));
        }

        public static DelegateFilterBuilder Exists(this DateTime? value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        /// <summary>
        /// Booleans get only Match and Exists; a term filter on true or false is the whole
        /// comparison.
        /// </summary>
        public static DelegateFilterBuilder Match(this bool value, bool valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder Exists(this bool value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        public static DelegateFilterBuilder Match(this bool? value, bool valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder Exists(this bool? value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        /// <summary>
        /// The collection overload builds the same TermFilter as a single string; the collection
        /// type only changes which overload the expression binds to.
        /// </summary>
        public static DelegateFilterBuilder Match(this IEnumerable<string> value, string valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        /// <summary>
        /// As with the single-string case, the value is lowercased and the field name comes from
        /// GetFieldNameForLowercase so both sides use the same casing.
        /// </summary>
        public static DelegateFilterBuilder MatchCaseInsensitive(this IEnumerable<string> value, string valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch.ToLowerInvariant()))
            {
                FieldNameMethod = (expression, conventions) => conventions.FieldNameConvention.GetFieldNameForLowercase(expression)
            };
        }

        public static DelegateFilterBuilder Exists(this IEnumerable<string> value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        /// <summary>
        /// Counts elements with a script rather than a term filter. For field "tags" and 3 the
        /// script text is doc['tags'].values.length == 3.
        /// </summary>
        public static DelegateFilterBuilder Count(this IEnumerable<string> value, int valueToMatch)
        {
            // The field name and count are inserted into the script as literal text; the count is
            // an int, so it always formats as plain digits.
            return new DelegateFilterBuilder(field => new ScriptFilter(String.Format("doc['{0}'].values.length == {1}", field, valueToMatch)));
        }

        public static DelegateFilterBuilder Match(this IEnumerable<int> value, int valueToMatch)
        {
            return new DelegateFilterBuilder(field => new TermFilter(field, valueToMatch));
        }

        public static DelegateFilterBuilder Exists(this IEnumerable<int> value)
        {
            return new DelegateFilterBuilder(field => new ExistsFilter(field));
        }

        /// <summary>
        /// Same script as the string-collection Count, so it behaves the same on int collections.
        /// </summary>
        public static DelegateFilterBuilder Count(this IEnumerable<int> value, int valueToMatch)
        {
            return new DelegateFilterBuilder(field => new ScriptFilter(String.Format("doc['{0}'].values.length == {1}", field, valueToMatch)));
        }

        /// <summary>
        /// Points are handed to GeoPolygonFilter as given; the polygon's shape and closure depend
        /// entirely on their order.
        /// </summary>
        public static DelegateFilterBuilder Within(this GeoLocation value, IEnumerable<GeoLocation> points)
        {
            return new DelegateFilterBuilder(field => new GeoPolygonFilter(field, points));
        }

        /// <summary>
        /// Note the argument order differs from the method: GeoDistanceFilter takes the field, then
        /// the distance, then the centre point.
        /// </summary>
        public static DelegateFilterBuilder WithinDistanceFrom(this GeoLocation value, GeoLocation fromLocation, GeoDistance distance)
        {
            return new DelegateFilterBuilder(field => new GeoDistanceFilter(field, distance, fromLocation));
        }

        /// <summary>
        /// Matches locations whose distance from fromLocation falls between from and to; the range
        /// filter takes both distances before the centre point.
        /// </summary>
        public static DelegateFilterBuilder WithinDistanceFrom(this GeoLocation value, GeoLocation fromLocation, GeoDistance from, GeoDistance to)
        {
            return new DelegateFilterBuilder(field => new GeoDistanceRangeFilter(field, from, to, fromLocation));
        }
    }
}
