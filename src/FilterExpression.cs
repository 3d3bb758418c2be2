/*
 * A Filter that keeps an expression tree mapping T to a Filter and exposes it unchanged through
 * Expression; nothing here compiles or runs it.
 */
namespace Jalrelix
{
	using System;
	using System.Linq.Expressions;
	using Api.Querying;

	public class FilterExpression<T> : Filter
	{
		private Expression<Func<T, Filter>> conversion;

		public FilterExpression(Expression<Func<T, Filter>> conversion)
		{
			this.conversion = conversion;
		}

		public Expression<Func<T, Filter>> Expression
		{
			get { return this.conversion; }
		}
	}
}
