/*
 * A Filter that builds another Filter on demand. GetFilter passes a field name to the stored
 * delegate, and FieldNameMethod turns an expression into that name through the given conventions.
 */
namespace Jalrelix
{
	using System;
	using System.Linq.Expressions;
	using Api.Querying;

	public class DelegateFilterBuilder : Filter
	{
		private Func<string, Filter> filterDelegate;

		public DelegateFilterBuilder(Func<string, Filter> filterDelegate)
		{
			this.filterDelegate = filterDelegate;
			// By default the name comes from conventions.FieldNameConvention; assign
			// FieldNameMethod to resolve names differently.
			FieldNameMethod = (expression, conventions) => conventions.FieldNameConvention.GetFieldName(expression);
		}

		public virtual Filter GetFilter(string fieldName)
		{
			return filterDelegate(fieldName);
		}

		public Func<Expression, IClientConventions, string> FieldNameMethod { get; set; }
	}
}
