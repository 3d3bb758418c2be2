namespace Jalrelix.Json
{
    /// <summary>
    /// Marks a type whose JSON contract JsonContractResolver leaves as it is, without the
    /// interceptors that rename fields and add "___types".
    /// </summary>
    public interface ICustomContractIgnored
    {
    }
}
