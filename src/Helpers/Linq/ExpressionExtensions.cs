using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Jalrelix.Helpers.Linq
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Every node of type T in the tree that matches the predicate, outer nodes first.
        /// </summary>
        public static IEnumerable<T> Find<T>(this Expression expression, Func<T, bool> predicate) where T : Expression
        {
            var found = new List<T>();
            new DelegateVisitor(node =>
            {
                if (node is T && predicate((T)node))
                {
                    found.Add((T)node);
                }

                return null;
            }).Visit(expression);
            return found;
        }

        /// <summary>
        /// Rebuilds the tree with each matching T node swapped for its replacement. A replaced
        /// node's children are not visited.
        /// </summary>
        public static Expression Replace<T>(this Expression expression, Func<T, bool> predicate, Func<T, Expression> replacement) where T : Expression
        {
            return new DelegateVisitor(node => node is T && predicate((T)node) ? replacement((T)node) : null).Visit(expression);
        }

        /// <summary>
        /// Hands each node to the delegate; a non-null answer replaces the node.
        /// </summary>
        private class DelegateVisitor : ExpressionVisitor
        {
            private readonly Func<Expression, Expression> visitNode;

            public DelegateVisitor(Func<Expression, Expression> visitNode)
            {
                this.visitNode = visitNode;
            }

            public override Expression Visit(Expression node)
            {
                if (node == null)
                {
                    return null;
                }

                return visitNode(node) ?? base.Visit(node);
            }
        }
    }
}
