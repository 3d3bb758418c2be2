// Namespaces that TypeSearchExtensions imports and that hold no types yet.
namespace Jalrelix.Helpers.Collections
{
}

namespace Jalrelix.Api.Querying.Contexts
{
}

namespace Jalrelix.Api.Querying.PartialQueries
{
}
