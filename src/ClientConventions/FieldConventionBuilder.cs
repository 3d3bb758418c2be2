/*
 * Applies changes to the JSON properties of a type contract that match a predicate. It does this
 * by handing the changes to the TypeConventionBuilder as a contract modification.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Serialization;

namespace Jalrelix.ClientConventions
{
    public class FieldConventionBuilder
    {
        private TypeConventionBuilder typeConventionBuilder;
        private Func<JsonProperty, bool> propertyMatcher;

        public FieldConventionBuilder(TypeConventionBuilder typeConventionBuilder, Func<JsonProperty, bool> propertyMatcher)
        {
            this.typeConventionBuilder = typeConventionBuilder;
            this.propertyMatcher = propertyMatcher;
        }

        public FieldConventionBuilder Modify(Action<JsonProperty> modification)
        {
            // The change runs when the type builder invokes this callback, not at this point.
            typeConventionBuilder.ModifyContract(contract =>
            {
                // ToList collects the matches first, so a modification that alters the properties
                // does not disturb the loop.
                var properties = contract.Properties.Where(propertyMatcher).ToList();
                foreach (var property in properties)
                {
                    modification(property);
                }
            });
            return this;
        }
    }
}
