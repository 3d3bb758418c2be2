using System.Linq.Expressions;

namespace Jalrelix.Helpers.Linq
{
    /// <summary>
    /// Visits every node of an expression tree and its children; VisitMemberAccess is the hook
    /// for member accesses.
    /// </summary>
    public abstract class ExpressionVisitor : System.Linq.Expressions.ExpressionVisitor
    {
        protected virtual Expression VisitMemberAccess(MemberExpression node)
        {
            return base.VisitMember(node);
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            return VisitMemberAccess(node);
        }
    }
}
