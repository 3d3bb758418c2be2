/*
 * Describes a search that applies its actions to a search context and exposes its client.
 */
using Jalrelix.Api;

namespace Jalrelix
{
    public interface ISearch
    {
        void ApplyActions(ISearchContext searchContext);
        IClient Client { get; }
    }
}
