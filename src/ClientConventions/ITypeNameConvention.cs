/*
 * Defines how a type name string is derived from a CLR type.
 */
using System;

namespace Jalrelix.ClientConventions
{
    public interface ITypeNameConvention
    {
        string GetTypeName(Type type);
    }
}
