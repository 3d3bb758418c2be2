/*
 * Builds a dotted field path from an expression by visiting it from the outermost member access or
 * method call inward and putting each name in front of the ones already collected. For x =>
 * x.Author.Name the visitor meets Name first and Author second, which gives "Author.Name". GetPath
 * starts a new builder on each call.
 */
namespace Jalrelix.ClientConventions
{
    using System.Linq.Expressions;
    using System.Text;
    using Helpers.Linq;

    /// <summary>
    /// Visits our expression tree to determine the field name
    /// </summary>
    public class FieldPathVisitor : Helpers.Linq.ExpressionVisitor
    {
        private Expression fieldExpression;
        private StringBuilder path;

        public FieldPathVisitor(Expression fieldExpression)
        {
            this.fieldExpression = fieldExpression;
        }

        public string GetPath()
        {
            path = new StringBuilder();
            Visit(fieldExpression);
            return path.ToString();
        }

        private void PrependMemberName(string name)
        {
            // A dot is inserted only when a name is already present, so the path never starts or
            // ends with a dot.
            if (path.Length > 0)
            {
                path.Insert(0, ".");
            }

            path.Insert(0, name);
        }

        protected override Expression VisitMemberAccess(MemberExpression node)
        {
            PrependMemberName(node.Member.Name);
            return base.VisitMemberAccess(node);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // A method call contributes its method name, so x => x.GetTitle() gives "GetTitle" and
            // the call's arguments add nothing.
            PrependMemberName(node.Method.Name);
            return base.VisitMethodCall(node);
        }
    }
}
