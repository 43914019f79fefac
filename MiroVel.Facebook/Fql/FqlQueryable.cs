/*
 * Presents an expression tree and a query provider as a LINQ queryable, running nothing until it
 * is enumerated. The one-argument constructor makes the instance its own root expression; the
 * two-argument one holds a tree built elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace MiroVel.Facebook.Fql
{
    internal class FqlQueryable<T> : IQueryable<T>
    {
        internal FqlQueryable(IQueryProvider provider)
        {
            this.query = this;
            // The root expression is a constant wrapping this instance, so operators chained onto
            // it build on this query as their source.
            this.exp = Expression.Constant(this);

            this.provider = provider;
        }

        internal FqlQueryable(Expression exp, IQueryProvider provider)
        {
            this.query = this;
            this.exp = exp;

            this.provider = provider;
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Each enumeration asks the provider to execute the current expression again.
            return query.Provider.Execute<IEnumerable<T>>(query.Expression).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        Type IQueryable.ElementType { get { return typeof(T); } }
        Expression IQueryable.Expression { get { return exp; } }
        IQueryProvider IQueryable.Provider { get { return provider; } }

        IQueryable query;
        Expression exp;
        IQueryProvider provider;
    }
}
