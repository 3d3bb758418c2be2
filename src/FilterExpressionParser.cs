namespace Jalrelix
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using Api.Querying;
    using Helpers.Linq;

    /// <summary>
    /// Turns a filter lambda such as x =&gt; x.Price.GreaterThan(5) &amp; !x.Name.Match("a") into
    /// the filter it describes, with field names from the client's conventions.
    /// </summary>
    public class FilterExpressionParser
    {
        private readonly IClientConventions conventions;

        public FilterExpressionParser(IClientConventions conventions)
        {
            this.conventions = conventions;
        }

        public Filter GetFilter<TSource>(Expression<Func<TSource, Filter>> filterExpression)
        {
            return GetFilter(filterExpression.Body);
        }

        private Filter GetFilter(Expression expression)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.Convert:
                    return GetFilter(((UnaryExpression)expression).Operand);
                case ExpressionType.And:
                    return GetFilter(((BinaryExpression)expression).Left) & GetFilter(((BinaryExpression)expression).Right);
                case ExpressionType.Or:
                    return GetFilter(((BinaryExpression)expression).Left) | GetFilter(((BinaryExpression)expression).Right);
                case ExpressionType.Not:
                    return !GetFilter(((UnaryExpression)expression).Operand);
            }

            var call = expression as MethodCallExpression;
            if (call == null || (call.Object == null && call.Arguments.Count == 0))
            {
                return Evaluate(expression);
            }

            // The receiver is the field, e.g. x.Price in x.Price.InRange(1, 5). Its value is never
            // read, so the call is run with a default value in its place.
            var receiver = call.Object ?? call.Arguments[0];
            var placeholder = Expression.Default(receiver.Type);
            var result = Evaluate(call.Object != null
                ? call.Update(placeholder, call.Arguments)
                : call.Update(null, new[] { placeholder }.Concat(call.Arguments.Skip(1))));

            var filterBuilder = result as DelegateFilterBuilder;
            if (filterBuilder != null)
            {
                return filterBuilder.GetFilter(filterBuilder.FieldNameMethod(receiver, conventions));
            }

            // A FilterExpression is inlined with the receiver as its parameter, so GreaterThan
            // becomes the InRange call it is written as.
            var resultType = result.GetType();
            if (resultType.IsGenericType && resultType.GetGenericTypeDefinition() == typeof(FilterExpression<>))
            {
                var lambda = (LambdaExpression)resultType.GetProperty("Expression").GetValue(result);
                var parameter = lambda.Parameters[0];
                return GetFilter(lambda.Body.Replace<ParameterExpression>(x => x == parameter, x => receiver));
            }

            return result;
        }

        private static Filter Evaluate(Expression expression)
        {
            return (Filter)Expression.Lambda(expression).Compile().DynamicInvoke();
        }
    }
}
