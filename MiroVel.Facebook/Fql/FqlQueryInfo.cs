/*
 * Turns a LINQ query expression into an FQL query string. Visit walks from the outermost call
 * inward, handing each Where or Select call to its evaluator and then visiting the call's first
 * argument. The walk ends at a constant, the query source, whose first generic type argument gives
 * the table type. Query, read after visiting, joins the selected fields, the table type's name and
 * the where clause.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using MiroVel.Json;

namespace MiroVel.Facebook.Fql
{
    internal class FqlQueryInfo
    {
        private WhereEvaluator whereEvaluator;
        public Type table { get; private set; }
        public SelectEvaluator selectEvaluator { get; private set; }

        public string Query
        {
            get
            {
                string fields = null;

                // Without a Select, or with blank field text, every public property of the table
                // type is listed, joined by commas: properties a and b give "a, b".
                if (this.selectEvaluator == null || string.IsNullOrWhiteSpace(this.selectEvaluator.Fields))
                {
                    // All fields for the given type
                    StringBuilder fieldBuilder = new StringBuilder();

                    PropertyInfo[] properties = this.table.GetProperties();

                    for (int i = 0; i < properties.Length; i++)
                    {
                        if (fieldBuilder.Length > 0)
                            fieldBuilder.Append(", ");

                        fieldBuilder.Append(properties[i].Name);
                    }

                    fields = fieldBuilder.ToString();
                }
                else
                    fields = this.selectEvaluator.Fields;


                // For a table type named user this gives SELECT, the fields, FROM user WHERE, then
                // the clause text; FQL needs the where clause, so a Where call must have been
                // visited first.
                if (this.whereEvaluator == null)
                    throw new NotSupportedException("FQL requires exactly one [where] clause.");
                return "SELECT " + fields + " FROM " + this.table.Name + " WHERE " + this.whereEvaluator.WhereClause;
            }
        }

        public void Visit(Expression exp)
        {
            if (exp == null)
                throw new ArgumentNullException("exp");

            switch (exp.NodeType)
            {
                case ExpressionType.Constant:
                    VisitConstant(exp as ConstantExpression);
                    break;
                case ExpressionType.Call:
                    VisitCall(exp as MethodCallExpression);
                    break;
                default:
                    throw new NotSupportedException(exp.NodeType + " expressions are not supported.");
            }
        }

        private void VisitCall(MethodCallExpression exp)
        {
            switch (exp.Method.Name)
            {
                case "Where":
                    if (whereEvaluator != null)
                        throw new NotSupportedException("FQL requires exactly one [where] clause.");

                    whereEvaluator = new WhereEvaluator();

                    // Queryable methods pass their lambda quoted, so Arguments[1] is a
                    // UnaryExpression whose Operand is the lambda.
                    LambdaExpression whereLambda = (((UnaryExpression)exp.Arguments[1]).Operand as LambdaExpression);
                    whereEvaluator.Visit(whereLambda.Body);
                    break;
                case "Select":
                    if (selectEvaluator != null)
                        throw new InvalidOperationException();

                    selectEvaluator = new SelectEvaluator();

                    LambdaExpression selectLambda = (((UnaryExpression)exp.Arguments[1]).Operand as LambdaExpression);
                    selectEvaluator.Evaluate(selectLambda);

                    break;
                default:
                    throw new NotSupportedException("Method " + exp.Method.Name + " is not supported.");
            }

            // Arguments[0] is the source the call was applied to, so recursion reaches the
            // constant; for source.Where(...).Select(...) the visiting order is Select, Where,
            // then the constant.
            Visit(exp.Arguments[0]);
        }

        private void VisitConstant(ConstantExpression exp)
        {
            if (this.table != null)
                throw new InvalidOperationException();

            // The constant's value is a generic query object, and its first type argument becomes
            // the table; for example, a source over user sets table to user.
            this.table = exp.Value.GetType().GetGenericArguments()[0];
        }
    }
}
