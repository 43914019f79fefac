/*
 * Implements IQueryable over FQL by storing an expression and a provider. LINQ operators call the
 * provider's CreateQuery, which wraps the longer expression in a new instance, and enumerating
 * asks the provider to execute it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace MiroVel.Facebook.Fql
{
    class FqlQueryable<T> : IQueryable<T>
    {
        private IQueryable query;
        private Expression exp;
        private IQueryProvider provider;

        internal FqlQueryable(IQueryProvider provider)
        {
            this.query = this;
            // The root expression is a constant holding this object, which FqlQueryInfo reads to
            // learn the table type.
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
            // Each enumeration runs the query again and sends a new request.
            return ((IEnumerable<T>)query.Provider.Execute(query.Expression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }

        Type IQueryable.ElementType
        {
            get { return typeof(T); }
        }

        Expression IQueryable.Expression
        {
            get { return this.exp; }
        }

        IQueryProvider IQueryable.Provider
        {
            get { return this.provider; }
        }
    }
}
