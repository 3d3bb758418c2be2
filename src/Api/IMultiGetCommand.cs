/*
 * Describes a multi-document get whose Execute returns results typed as TSource.
 */
namespace Jalrelix.Api
{
    public interface IMultiGetCommand<TSource>
    {
        MultiGetResult<TSource> Execute();
    }
}
