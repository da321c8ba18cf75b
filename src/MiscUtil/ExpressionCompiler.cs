using System;
using System.Linq.Expressions;

namespace MiscUtil
{
    /// <summary>
    /// Dynamic Linq functionality
    /// </summary>
    namespace Linq
    {
        /// <summary>
        /// Static class allowing the generation of delegates for operations between expressions.
        /// </summary>
        public static class ExpressionCompiler
        {
            /// <summary>
            /// Creates a delegate which applies a unary operator on the parameter it is given.
            /// </summary>
            /// <typeparam name="TArg1">Type of argument to the delegate</typeparam>
            /// <typeparam name="TResult">Return type of the delegate's invocation list</typeparam>
            /// <param name="unaryOperatorMethod">Delegate returning an expression tree from a parameter expression</param>
            /// <returns>Delegate applying the specified operator taking an argument</returns>
            public static Func<TArg1, TResult> CompileUnary<TArg1, TResult>(Func<Expression, UnaryExpression> unaryOperatorMethod)
            {
                // Any exception while building or compiling is captured and not thrown here. The
                // returned delegate throws InvalidOperationException with the same message on
                // every call, so callers' static constructors never fail.
                var parameter = Expression.Parameter(typeof(TArg1), "inp");

                try
                {
                    return Expression.Lambda<Func<TArg1, TResult>>
                    (
                        unaryOperatorMethod(parameter),
                        parameter
                    ).Compile();
                }
                catch (Exception ex)
                {
                    // Only the message is kept. The original exception type and stack trace are
                    // lost.
                    var msg = ex.Message;
                    return (arg) => { throw new InvalidOperationException(msg); };
                }
            }

            public static Func<TArg1, TArg2, TResult> CompileBinary<TArg1, TArg2, TResult>(Func<Expression, Expression, BinaryExpression> binaryOperatorMethod)
            {
                return CompileBinaryOrConvert<TArg1, TArg2, TResult>(binaryOperatorMethod, false);
            }

            /// <summary>
            /// Creates a delegate which applies a binary operator on the two parameters it is given.
            /// </summary>
            /// <typeparam name="TArg1">Type of first argument to the delegate</typeparam>
            /// <typeparam name="TArg2">Type of second argument to the delegate</typeparam>
            /// <typeparam name="TResult">Return type of the delegate's invocation list</typeparam>
            /// <param name="binaryOperatorMethod">Delegate returning an expression tree from two parameter expressions</param>
            /// <param name="castArgsToResultOnFailure">Whether to fall back to conversions to TResult if the specific types don't work</param>
            /// <returns>Delegate applying the specified operator taking two arguments</returns>
            public static Func<TArg1, TArg2, TResult> CompileBinaryOrConvert<TArg1, TArg2, TResult>(Func<Expression, Expression, BinaryExpression> binaryOperatorMethod, bool castArgsToResultOnFailure)
            {
                // Outer try turns any failure, including a failed fallback, into a delegate that
                // throws when invoked.
                var lhs = Expression.Parameter(typeof(TArg1), "lhs");
                var rhs = Expression.Parameter(typeof(TArg2), "rhs");
                try
                {
                    try
                    {
                        return Expression.Lambda<Func<TArg1, TArg2, TResult>>
                        (
                            binaryOperatorMethod(lhs, rhs),
                            lhs, rhs
                        ).Compile();
                    }
                    catch (InvalidOperationException)
                    {
                        // Fallback only applies when at least one argument type differs from
                        // TResult. If all three types match, there is nothing to convert.
                        if (castArgsToResultOnFailure && ((typeof(TArg1) != typeof(TResult)) || (typeof(TArg2) != typeof(TResult))))
                        {
                            var castLhs = (typeof(TArg1) != typeof(TResult)) ? (Expression)Expression.Convert(lhs, typeof(TResult)) : lhs; // will throw exceptions encountered checking the conversion
                            var castRhs = (typeof(TArg2) != typeof(TResult)) ? (Expression)Expression.Convert(rhs, typeof(TResult)) : rhs;
                            // The delegate keeps the original parameter types. Only the operator
                            // sees the converted operands.
                            return Expression.Lambda<Func<TArg1, TArg2, TResult>>
                            (
                                binaryOperatorMethod(castLhs, castRhs),
                                lhs, rhs
                            ).Compile();
                        }
                        // Rethrow reaches the outer catch, which returns a throwing delegate.
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                    return (x, y) => { throw new InvalidOperationException(msg); };
                }
            }
        }
    }
}
