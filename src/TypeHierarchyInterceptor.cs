/*
 * Modifies an object contract so that every serialized object gains a read-only "___types"
 * property. Its value is the full names of the types and interfaces that
 * GetObjectTypesAndInterfaces returns for that object.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrelix.Helpers;
using Jalrelix.Json;
using Newtonsoft.Json.Serialization;

namespace Jalrelix
{
	public class TypeHierarchyInterceptor : IInterceptObjectContract
	{
		public const string TypeHierarchyJsonPropertyName = "___types";

		public JsonObjectContract ModifyContract(JsonObjectContract contract)
		{
			var prop = new JsonProperty();
			prop.PropertyName = TypeHierarchyJsonPropertyName;
			// No setter delegate is given, and Writable is false below, so the list is written on
			// output but ignored when reading.
			prop.ValueProvider = new DelegateValueProvider<object, List<string>>(
				x => x.GetObjectTypesAndInterfaces().Select(type => type.FullName).ToList(),
				null);
			prop.Readable = true;
			prop.Writable = false;
			// Always serialized, even if other settings would skip it.
			prop.ShouldSerialize = x => true;
			prop.PropertyType = typeof(List<string>);
			// Adds the property to the contract passed in and returns that same contract.
			contract.Properties.AddProperty(prop);

			return contract;
		}
	}
}
