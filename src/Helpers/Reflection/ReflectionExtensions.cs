using System;
using System.Linq.Expressions;
using System.Reflection;
using Jalrelix.ClientConventions;

namespace Jalrelix.Helpers.Reflection
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The type a field selector gives. A lambda gives its body's type, and a Convert node,
        /// such as the boxing of an int selected as object, gives the type of what it converts.
        /// </summary>
        public static Type GetReturnType(this Expression expression)
        {
            if (expression is LambdaExpression)
            {
                expression = ((LambdaExpression)expression).Body;
            }

            while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
            {
                expression = ((UnaryExpression)expression).Operand;
            }

            return expression.Type;
        }

        /// <summary>
        /// The dotted member path, e.g. x =&gt; x.Address.City gives "Address.City".
        /// </summary>
        public static string GetFieldPath(this Expression expression)
        {
            return new FieldPathVisitor(expression).GetPath();
        }

        public static Type GetMemberReturnType(this MemberInfo member)
        {
            if (member is PropertyInfo)
            {
                return ((PropertyInfo)member).PropertyType;
            }

            if (member is FieldInfo)
            {
                return ((FieldInfo)member).FieldType;
            }

            if (member is MethodInfo)
            {
                return ((MethodInfo)member).ReturnType;
            }

            return null;
        }

        public static Type GetMemberReturnType(this MemberExpression memberExpression)
        {
            return memberExpression.Member.GetMemberReturnType();
        }
    }
}
