/*
 * Wraps a string, int, long, float, double, bool or DateTime as a filter value through implicit
 * conversions, which are the only way to make one because the constructor is private;
 * FieldFilterValueConverter then writes the bare Value.
 */
using System;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api.Querying
{
    /// <summary>
    /// A value to match a field against; FieldFilterValueConverter writes the bare Value.
    /// </summary>
    [JsonConverter(typeof(FieldFilterValueConverter))]
    public class FieldFilterValue : ICustomContractIgnored
    {
        private FieldFilterValue(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        /// <summary>
        /// Lets callers pass plain values: new TermFilter(field, "novel") converts "novel" here,
        /// and TermFilterConverter writes {"term": {field: "novel"}}.
        /// </summary>
        public static implicit operator FieldFilterValue(string value)
        {
            return new FieldFilterValue(value);
        }

        public static implicit operator FieldFilterValue(int value)
        {
            return new FieldFilterValue(value);
        }

        public static implicit operator FieldFilterValue(long value)
        {
            return new FieldFilterValue(value);
        }

        public static implicit operator FieldFilterValue(float value)
        {
            return new FieldFilterValue(value);
        }

        public static implicit operator FieldFilterValue(double value)
        {
            return new FieldFilterValue(value);
        }

        public static implicit operator FieldFilterValue(bool value)
        {
            return new FieldFilterValue(value);
        }

        /// <summary>
        /// With the default conventions, the serializer writes DateTime values in UTC with a "Z",
        /// the same form as in documents.
        /// </summary>
        public static implicit operator FieldFilterValue(DateTime value)
        {
            return new FieldFilterValue(value);
        }
    }
}
