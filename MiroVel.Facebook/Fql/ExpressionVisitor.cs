/*
 * Walks a LINQ expression tree depth first without producing anything: Visit switches on the node
 * type and hands the node to a virtual method for its kind, and each of those calls Visit again on
 * the child nodes it handles. Subclasses override single methods to act on particular nodes while
 * keeping the recursion. Leaves such as constants and parameters end the walk, and node types
 * outside the switch throw.
 */
using System;
using System.Linq.Expressions;

namespace MiroVel.Facebook.Fql
{
    internal abstract class ExpressionVisitor
    {

        protected virtual void Visit(Expression exp)
        {
            // Null children end the walk quietly; for example, a static member access has no
            // target expression, so VisitMemberAccess passes null here.
            if (exp == null)
                return;

            switch (exp.NodeType)
            {
                // Operators with a single operand, including casts and quoted lambdas, are routed
                // as UnaryExpression.
                case ExpressionType.Negate:
                case ExpressionType.NegateChecked:
                case ExpressionType.Not:
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.ArrayLength:
                case ExpressionType.Quote:
                case ExpressionType.TypeAs:
                    this.VisitUnary((UnaryExpression)exp);
                    break;
                // Arithmetic, logical, comparison, shift, coalesce and array indexing nodes all
                // carry Left and Right and go to VisitBinary.
                case ExpressionType.Add:
                case ExpressionType.AddChecked:
                case ExpressionType.Subtract:
                case ExpressionType.SubtractChecked:
                case ExpressionType.Multiply:
                case ExpressionType.MultiplyChecked:
                case ExpressionType.Divide:
                case ExpressionType.Modulo:
                case ExpressionType.And:
                case ExpressionType.AndAlso:
                case ExpressionType.Or:
                case ExpressionType.OrElse:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.Coalesce:
                case ExpressionType.ArrayIndex:
                case ExpressionType.RightShift:
                case ExpressionType.LeftShift:
                case ExpressionType.ExclusiveOr:
                case ExpressionType.Power:
                    this.VisitBinary((BinaryExpression)exp);
                    break;
                case ExpressionType.TypeIs:
                    this.VisitTypeIs((TypeBinaryExpression)exp);
                    break;
                case ExpressionType.Conditional:
                    this.VisitConditional((ConditionalExpression)exp);
                    break;
                case ExpressionType.Constant:
                    this.VisitConstant((ConstantExpression)exp);
                    break;
                case ExpressionType.Parameter:
                    this.VisitParameter((ParameterExpression)exp);
                    break;
                case ExpressionType.MemberAccess:
                    this.VisitMemberAccess((MemberExpression)exp);
                    break;
                case ExpressionType.Call:
                    this.VisitMethodCall((MethodCallExpression)exp);
                    break;
                case ExpressionType.Lambda:
                    this.VisitLambda((LambdaExpression)exp);
                    break;
                case ExpressionType.New:
                    this.VisitNew((NewExpression)exp);
                    break;
                case ExpressionType.NewArrayInit:
                case ExpressionType.NewArrayBounds:
                    this.VisitNewArray((NewArrayExpression)exp);
                    break;
                case ExpressionType.Invoke:
                    this.VisitInvocation((InvocationExpression)exp);
                    break;
                case ExpressionType.MemberInit:
                    this.VisitMemberInit((MemberInitExpression)exp);
                    break;
                case ExpressionType.ListInit:
                    this.VisitListInit((ListInitExpression)exp);
                    break;
                // Any other node type, such as a block or an assignment, throws a plain Exception
                // that names the type.
                default:
                    throw new Exception(string.Format("Unhandled expression type: '{0}'", exp.NodeType));
            }
        }

        protected virtual void VisitTypeIs(TypeBinaryExpression typeBinaryExpression)
        {
            // Only the tested operand is walked; the type it is tested against is not an
            // expression.
            Visit(typeBinaryExpression.Expression);
        }

        /// <summary>
        /// Parameters are leaves, so the default does nothing.
        /// </summary>
        protected virtual void VisitParameter(ParameterExpression parameterExpression)
        {

        }

        protected virtual void VisitNewArray(NewArrayExpression newArrayExpression)
        {
            foreach (var exp in newArrayExpression.Expressions)
            {
                this.Visit(exp);
            }
        }

        protected virtual void VisitNew(NewExpression newExpression)
        {
            foreach (var exp in newExpression.Arguments)
            {
                this.Visit(exp);
            }
        }

        protected virtual void VisitMemberInit(MemberInitExpression memberInitExpression)
        {
            // Only the constructor call is walked; the member bindings that follow it are not
            // visited.
            this.Visit(memberInitExpression.NewExpression);
        }

        protected virtual void VisitMemberAccess(MemberExpression memberExpression)
        {
            this.Visit(memberExpression.Expression);
        }

        protected virtual void VisitListInit(ListInitExpression listInitExpression)
        {
            throw new NotImplementedException();
        }

        protected virtual void VisitLambda(LambdaExpression lambdaExpression)
        {
            // The body is walked; the lambda's parameter list is not.
            this.Visit(lambdaExpression.Body);
        }

        protected virtual void VisitInvocation(InvocationExpression invocationExpression)
        {
            // The invoked expression is visited before its arguments, which follow left to right.
            this.Visit(invocationExpression.Expression);
            foreach (var exp in invocationExpression.Arguments)
            {
                this.Visit(exp);
            }
        }

        /// <summary>
        /// Constants are leaves; a subclass overrides this to read the value.
        /// </summary>
        protected virtual void VisitConstant(ConstantExpression constantExpression)
        {

        }

        protected virtual void VisitConditional(ConditionalExpression conditionalExpression)
        {
            // The test comes first, then the false branch before the true branch, so a subclass
            // that records nodes sees them in that order.
            this.Visit(conditionalExpression.Test);
            this.Visit(conditionalExpression.IfFalse);
            this.Visit(conditionalExpression.IfTrue);
        }

        protected virtual void VisitMethodCall(MethodCallExpression methodCallExpression)
        {
            // Only the arguments are walked; for an instance call, the object the method is
            // invoked on is not visited by default.
            foreach (var exp in methodCallExpression.Arguments)
            {
                this.Visit(exp);
            }
        }

        protected virtual void VisitUnary(UnaryExpression unaryExpression)
        {
            this.Visit(unaryExpression.Operand);
        }

        protected virtual void VisitBinary(BinaryExpression binaryExpression)
        {
            // Left is fully walked before Right, so for a < b every node under a is visited before
            // b.
            this.Visit(binaryExpression.Left);
            this.Visit(binaryExpression.Right);
        }
    }
}
