namespace Jalrelix.ClientConventions
{
    using Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// Intercepts the json contract, appending $$attachment to the name of any property of type Attachment
    /// </summary>
    public class IncludeTypeNameInAttachmentFieldNamesInterceptor : IInterceptObjectContract
    {
        /// <summary>
        /// Renames in place and returns the same contract. Subtypes match too, and "File" becomes
        /// "File$$attachment".
        /// </summary>
        public JsonObjectContract ModifyContract(JsonObjectContract contract)
        {
            foreach (var property in contract.Properties)
            {
                if (typeof(Attachment).IsAssignableFrom(property.PropertyType))
                {
                    // Running this twice on one contract adds the suffix twice.
                    property.PropertyName = property.PropertyName + "$$attachment";
                }
            }

            return contract;
        }
    }
}
