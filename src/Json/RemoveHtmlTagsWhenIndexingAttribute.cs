/*
 * Marker attribute with no members or data of its own.
 */
using System;
namespace Jalrelix.Json
{
    public class RemoveHtmlTagsWhenIndexingAttribute : Attribute
    {
    }
}
