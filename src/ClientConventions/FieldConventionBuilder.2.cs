/*
 * Adds a typed step that changes a field's value as it is read for serialization.
 */
using System;
using Newtonsoft.Json.Serialization;

namespace Jalrelix.ClientConventions
{
    public class FieldConventionBuilder<TField> : FieldConventionBuilder
    {
        public FieldConventionBuilder(TypeConventionBuilder typeConventionBuilder, Func<JsonProperty, bool> propertyMatcher)
            : base(typeConventionBuilder, propertyMatcher) { }

        public FieldConventionBuilder<TField> ConvertBeforeSerializing(Func<TField, TField> conversionDelegate)
        {
            Modify(property =>
            {
                var originalValueProvider = property.ValueProvider;
                // Wraps the existing value provider: reads go through conversionDelegate, while
                // writes keep the original setter, so deserialized values are not converted.
                // Calling this twice chains both conversions.
                property.ValueProvider = new DelegateValueProvider(instance => conversionDelegate((TField)originalValueProvider.GetValue(instance)), originalValueProvider.SetValue);
            });
            return this;
        }
    }
}
