/*
 * Turns a LINQ call chain over an FqlQueryable into one FQL statement. Visit starts at the
 * outermost call and follows each call's source argument inward, handing the lambdas to
 * WhereEvaluator and SelectEvaluator, until the constant root gives the table type; Query then
 * assembles the text. Visit must run before Query, which reads the table.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace MiroVel.Facebook.Fql
{
    class FqlQueryInfo
    {
        public Type table { get; private set; }
        WhereEvaluator whereEvaluator;
        public SelectEvaluator selectEvaluator { get; private set; }

        public string Query { get {
            string select = null;
            // Without Select fields, every public property of the model is selected; for friend
            // this gives uid1, uid2.
            if (selectEvaluator == null || string.IsNullOrWhiteSpace(selectEvaluator.Fields))
            {
                var fields = new StringBuilder();
                var properties = table.GetProperties();
                for (int i = 0; i < properties.Length; i++)
                {
                    if (fields.Length > 0)
                        fields.Append(", ");

                    fields.Append(properties[i].Name);
                }

                select = fields.ToString();
            }
            else
            {
                select = selectEvaluator.Fields;
            }

            // The WHERE part is always added, so a query without a Where call is refused here
            // instead of being sent.
            if (whereEvaluator == null)
                throw new NotSupportedException("FQL requires exactly one [where] clause.");
            // The model's type name is the FQL table name, so class friend queries FROM friend.
            return "SELECT " + select + " FROM " + table.Name + " WHERE " + whereEvaluator.WhereClause;
        } }

        public void Visit(Expression exp)
        {
            if (exp == null)
                throw new ArgumentNullException("exp");

            switch (exp.NodeType)
            {
                case ExpressionType.Call:
                    this.VisitCall((MethodCallExpression)exp);
                    break;
                case ExpressionType.Constant:
                    this.VisitConstant((ConstantExpression)exp);
                    break;
                default:
                    throw new NotSupportedException(exp.NodeType.ToString() + " expressions are not supported.");
            }
        }

        void VisitCall(MethodCallExpression exp)
        {
            switch (exp.Method.Name)
            {
                case "Where":
                    // A second Where throws the same error that Query gives when none is present.
                    if (whereEvaluator != null)
                        throw new NotSupportedException("FQL requires exactly one [where] clause.");

                    whereEvaluator = new WhereEvaluator();
                    // Queryable methods pass their lambda quoted, so Arguments[1] is a Quote node
                    // wrapping the lambda.
                    var whereLambda = (((UnaryExpression)exp.Arguments[1]).Operand as LambdaExpression);
                    whereEvaluator.Visit(whereLambda.Body);
                    break;
                case "Select":
                    if (selectEvaluator == null)
                    {
                        selectEvaluator = new SelectEvaluator();
                        selectEvaluator.Evaluate(((UnaryExpression)exp.Arguments[1]).Operand as LambdaExpression);
                    }
                    else
                    {
                        // A second Select in the chain throws.
                        throw new InvalidOperationException();
                    }
                    break;
                default:
                    throw new NotSupportedException("Method " + exp.Method.Name + " is not supported.");
            }
            // Arguments[0] is the source, so Where(...).Select(...) is read Select first, then
            // Where, then the root constant.
            this.Visit(exp.Arguments[0]);
        }

        private void VisitConstant(ConstantExpression exp)
        {
            if (this.table != null)
                throw new InvalidOperationException();

            // The root constant holds the FqlQueryable itself, so its generic argument is the
            // model type, such as album.
            this.table = exp.Value.GetType().GetGenericArguments()[0];
        }
    }
}
