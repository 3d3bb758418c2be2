/*
 * Describes a single-document get whose optional fields, routing, refresh and preference settings
 * are set before Execute returns the result.
 */
using System.Collections.Generic;

namespace Jalrelix.Api
{
    public interface IGetCommand<TSource>
    {
        IList<string> Fields { get; set; }
        string Routing { get; set; }
        bool? Refresh { get; set; }
        string Preference { get; set; }

        GetResult<TSource> Execute();
    }
}
