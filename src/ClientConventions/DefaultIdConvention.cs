namespace Jalrelix.ClientConventions
{
    /// <summary>
    /// Takes the id from a property named Id; without one, or with a null Id, there is no id and
    /// the server makes one.
    /// </summary>
    public class DefaultIdConvention : IIdConvention
    {
        public string GetId(object instance)
        {
            var idProperty = instance.GetType().GetProperty("Id");
            var id = idProperty == null ? null : idProperty.GetValue(instance);
            return id == null ? null : id.ToString();
        }
    }
}
