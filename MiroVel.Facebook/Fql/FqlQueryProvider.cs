/*
 * Runs FQL queries written as LINQ. FqlQueryInfo turns the expression tree into FQL text, Api.Fql
 * sends it with the stored token, and each returned row is wrapped in the table's model type and
 * then optionally passed through the compiled Select lambda. CreateQuery only wraps expressions in
 * FqlQueryable, so no request is sent until Execute.
 */
using MiroVel.Json;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace MiroVel.Facebook.Fql
{
    class FqlQueryProvider : IQueryProvider
    {
        string accessToken;

        public FqlQueryProvider(string accessToken)
        {
            this.accessToken = accessToken;
        }

        public IQueryable<TElement> CreateQuery<TElement>(System.Linq.Expressions.Expression expression)
        {
            return new FqlQueryable<TElement>(expression, this);

        }

        public IQueryable CreateQuery(System.Linq.Expressions.Expression expression)
        {
            throw new NotImplementedException();
        }

        public TResult Execute<TResult>(System.Linq.Expressions.Expression expression)
        {
            return (TResult)this.Execute(expression);
        }

        public object Execute(System.Linq.Expressions.Expression expression)
        {
            FqlQueryInfo info = new FqlQueryInfo();
            info.Visit(expression);
            var response = Api.Fql(info.Query, accessToken);

            Delegate selector = null;
            if (info.selectEvaluator != null)
            {
                // The Select lambda is compiled on each execution and later called through
                // DynamicInvoke with the model object.
                selector = info.selectEvaluator.lambda.Compile();
            }

            // The array's element type is the table type when there is no Select, else the
            // projection's result type; with no rows its length is zero.
            Array results = Array.CreateInstance(info.selectEvaluator == null ? info.table : info.selectEvaluator.lambda.Body.Type, response.Count);
            for (int i = 0; i < response.Count; i++)
            {
                // Uses the first non-public instance constructor, which on the table models is the
                // one taking a JsonObject.
                var ctor = info.table.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)[0];
                object value = ctor.Invoke(new object[] { response[i] });
                if (selector == null)
                {
                    results.SetValue(value, i);
                }
                else
                {
                    results.SetValue(selector.DynamicInvoke(value), i);
                }
            }
            return results;
        }
    }
}
