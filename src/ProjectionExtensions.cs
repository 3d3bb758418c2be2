/*
 * Marker methods that only have meaning inside projection expressions, where the highlight
 * processor matches and replaces them; called directly, both overloads always throw
 * ClientException.
 */
using Jalrelix.Helpers.Text;

namespace Jalrelix
{
    public static class ProjectionExtensions
    {
        public static string AsHighlighted(this string fieldSelector)
        {
            throw new ClientException("The AsHighligted method should only be used in projection expressions, such as when using the Select method.");
        }

        public static string AsHighlighted(this string fieldSelector, HighlightSpec highlightSpec)
        {
            throw new ClientException("The AsHighligted method should only be used in projection expressions, such as when using the Select method.");
        }
    }
}
