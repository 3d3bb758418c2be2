/*
 * Appends each property's TypeSuffix to its JSON name, so a string "Title" becomes
 * "Title$$string"; unlisted types keep their names.
 */
using Newtonsoft.Json.Serialization;

namespace Jalrelix.Json
{
	public class IncludeTypeInNativeFieldNamesInterceptor
		: IInterceptObjectContract
	{
		public JsonObjectContract ModifyContract(JsonObjectContract contract)
		{
            foreach (JsonProperty property in contract.Properties)
            {
                property.PropertyName = TypeSuffix.GetSuffixedFieldName(property.PropertyName, property.PropertyType);
            }

			return contract;
		}
	}
}
