/*
 * Reads a Select lambda: keeps it for the provider, which runs it on each row object, and lists
 * the columns it reads off its parameter.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace MiroVel.Facebook.Fql
{
    internal class SelectEvaluator : ExpressionVisitor
    {
        private List<string> columns = new List<string>();

        public LambdaExpression lambda { get; private set; }

        /// <summary>
        /// The columns joined by ", ", in the order read; blank when the lambda reads none.
        /// </summary>
        public string Fields { get; private set; }

        public void Evaluate(LambdaExpression lambda)
        {
            this.lambda = lambda;
            Visit(lambda.Body);
            Fields = string.Join(", ", columns);
        }

        protected override void VisitMemberAccess(MemberExpression memberExpression)
        {
            if (memberExpression.Expression != null && memberExpression.Expression.NodeType == ExpressionType.Parameter)
            {
                if (!columns.Contains(memberExpression.Member.Name))
                    columns.Add(memberExpression.Member.Name);
            }
            else
            {
                base.VisitMemberAccess(memberExpression);
            }
        }
    }
}
