/*
 * Turns the body of a Where lambda into the text of an FQL WHERE clause. Every comparison and
 * every AND, OR or NOT is put in parentheses, so C#'s precedence holds in the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;

namespace MiroVel.Facebook.Fql
{
    internal class WhereEvaluator : ExpressionVisitor
    {
        /// <summary>
        /// Maps each supported binary node type to its FQL operator; any other binary node, such as
        /// Add or Multiply, is missing here and so rejected in VisitBinary.
        /// </summary>
        private static readonly Dictionary<ExpressionType, string> operators = new Dictionary<ExpressionType, string>
        {
            {ExpressionType.Equal, "="},
            {ExpressionType.NotEqual, "!="},
            {ExpressionType.LessThan, "<"},
            {ExpressionType.LessThanOrEqual, "<="},
            {ExpressionType.GreaterThan, ">"},
            {ExpressionType.GreaterThanOrEqual, ">="},
            {ExpressionType.AndAlso, "AND"},
            {ExpressionType.OrElse, "OR"}
        };

        /// <summary>
        /// Holds the clause text in the order nodes are visited; nothing clears it, so one instance
        /// serves one Where lambda.
        /// </summary>
        private StringBuilder clause = new StringBuilder();

        public string WhereClause
        {
            get { return clause.ToString(); }
        }

        /// <summary>
        /// Hides the base Visit, so every recursive Visit call made by the overrides below passes
        /// this type check first; a bare lambda parameter, a conditional or a new expression throws
        /// here.
        /// </summary>
        public new void Visit(Expression exp)
        {
            if (exp is BinaryExpression || exp is UnaryExpression || exp is ConstantExpression || exp is MemberExpression || exp is MethodCallExpression)
                base.Visit(exp);
            else
                throw unsupported(exp);
        }

        protected override void VisitBinary(BinaryExpression binaryExpression)
        {
            string op;
            if (!operators.TryGetValue(binaryExpression.NodeType, out op))
                throw unsupported(binaryExpression);

            // For f => f.uid1 == ctx.me() this writes "(uid1 = me())": the left member becomes a
            // column name, and the right call becomes me().
            clause.Append('(');
            Visit(binaryExpression.Left);
            clause.Append(' ').Append(op).Append(' ');
            Visit(binaryExpression.Right);
            clause.Append(')');
        }

        protected override void VisitUnary(UnaryExpression unaryExpression)
        {
            switch (unaryExpression.NodeType)
            {
                // For example, !f.flag gives "(NOT flag)".
                case ExpressionType.Not:
                    clause.Append("(NOT ");
                    Visit(unaryExpression.Operand);
                    clause.Append(')');
                    break;
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    // Nullable lifting and widening add conversions that FQL does not need.
                    Visit(unaryExpression.Operand);
                    break;
                default:
                    throw unsupported(unaryExpression);
            }
        }

        /// <summary>
        /// A property read off the lambda's parameter is a column; a value captured from the
        /// calling code is read now and written as a literal.
        /// </summary>
        protected override void VisitMemberAccess(MemberExpression memberExpression)
        {
            // Walks down a chain such as f.a.b to its innermost object, which decides whether the
            // value is a column or a captured value.
            Expression root = memberExpression;
            while (root is MemberExpression)
                root = ((MemberExpression)root).Expression;

            // A captured local roots at a constant and a static member has a null root, so both
            // are compiled and invoked now. A nested read such as f.a.b roots at the parameter but
            // is not a direct property of it, so it throws.
            if (root == null || root.NodeType != ExpressionType.Parameter)
                appendLiteral(Expression.Lambda(memberExpression).Compile().DynamicInvoke());
            else if (memberExpression.Expression == root)
                clause.Append(memberExpression.Member.Name);
            else
                throw unsupported(memberExpression);
        }

        protected override void VisitConstant(ConstantExpression constantExpression)
        {
            appendLiteral(constantExpression.Value);
        }

        protected override void VisitMethodCall(MethodCallExpression methodCallExpression)
        {
            // Only a call to FqlContext.me is accepted, and it is written as FQL's me() without
            // being run; its target and arguments are never visited.
            if (methodCallExpression.Method.DeclaringType != typeof(FqlContext) || methodCallExpression.Method.Name != "me")
                throw unsupported(methodCallExpression);

            clause.Append("me()");
        }

        private void appendLiteral(object value)
        {
            // The backslash is doubled before quotes are escaped, so it's becomes 'it\'s' without
            // doubling the new backslash. Type codes SByte through Decimal cover the numeric
            // types, which are written in invariant culture so 1.5 never becomes 1,5. Enums have
            // numeric type codes too, so they are excluded by name.
            if (value == null)
                clause.Append("null");
            else if (value is bool)
                clause.Append((bool)value ? "true" : "false");
            else if (value is string)
                clause.Append('\'').Append(((string)value).Replace("\\", "\\\\").Replace("'", "\\'")).Append('\'');
            else if (!value.GetType().IsEnum && Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.Decimal)
                clause.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else
                throw new NotSupportedException("Values of type " + value.GetType().Name + " are not supported.");
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so each caller writes throw
        /// unsupported(...) and the compiler sees that branch end.
        /// </summary>
        private static NotSupportedException unsupported(Expression exp)
        {
            return new NotSupportedException(exp.NodeType.ToString() + " expressions are not supported.");
        }
    }
}
