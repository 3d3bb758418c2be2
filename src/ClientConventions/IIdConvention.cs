/*
 * Defines how an id string is derived from any object instance.
 */
namespace Jalrelix.ClientConventions
{
    public interface IIdConvention
    {
        string GetId(object instance);
    }
}
