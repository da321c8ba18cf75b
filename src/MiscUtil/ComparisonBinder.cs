/*
 * Exposes a type's built-in operators as cached delegates compiled from expression trees, so
 * generic code can add, compare or combine values of any T. The first use of ComparisonBinder<T>
 * (or of a TValue/TResult pair) runs its static constructor, which compiles every operator once
 * through ExpressionCompiler. An operator the type lacks becomes a delegate that throws
 * InvalidOperationException only when it is called. The non-generic class forwards to the cached
 * comparison delegates, and ComparisonBinder<T> also picks, by type, the accumulator used to build
 * running totals.
 */
using System;
using System.Linq.Expressions;

namespace MiscUtil
{
    /// <summary>
    /// Static class to expose built-in operators as delegates.
    /// </summary>
    public static class ComparisonBinder
    {
        /// <summary>
        /// T is inferred from the arguments. The first call for a given T runs
        /// ComparisonBinder&lt;T&gt;'s static constructor, which compiles all of its operators, not
        /// just this one.
        /// </summary>
        public static bool GreaterThan<T>(T value1, T value2)
        {
            return ComparisonBinder<T>.GreaterThan.Invoke(value1, value2);
        }

        /// <summary>
        /// This forwards the same way as GreaterThan. For a class with no &gt;= overload, the call
        /// throws InvalidOperationException carrying the expression-tree error message.
        /// </summary>
        public static bool GreaterThanOrEqual<T>(T value1, T value2) => ComparisonBinder<T>.GreaterThanOrEqual(value1, value2);
        public static bool LessThan<T>(T value1, T value2) => ComparisonBinder<T>.LessThan(value1, value2);
        public static bool LessThanOrEqual<T>(T value1, T value2) => ComparisonBinder<T>.LessThanOrEqual(value1, value2);
        public static bool Equal<T>(T value1, T value2) => ComparisonBinder<T>.Equal(value1, value2);
        public static bool NotEqual<T>(T value1, T value2) => ComparisonBinder<T>.NotEqual(value1, value2);
    }

    /// <summary>
    /// Static class to expose built-in operators as delegates.
    /// </summary>
    /// <typeparam name="TValue">The value operand type</typeparam>
    /// <typeparam name="TResult">The result type</typeparam>
    public static class ComparisonBinder<TValue, TResult>
    {
        private static readonly Func<TValue, TResult> convert;
        private static readonly Func<TResult, TValue, TResult> add;
        private static readonly Func<TResult, TValue, TResult> subtract;
        private static readonly Func<TResult, TValue, TResult> multiply;
        private static readonly Func<TResult, TValue, TResult> divide;

        /// <summary>
        /// Each arithmetic delegate first tries the operator on TResult and TValue as they are. If
        /// that is rejected, it converts the mismatched operand to TResult. For example, with
        /// TResult double and TValue int there is no direct double + int operator, so the int is
        /// converted and 2.5 + 3 gives 5.5.
        /// </summary>
        static ComparisonBinder()
        {
            // This is an explicit conversion. If none exists from TValue to TResult, calling the
            // delegate throws InvalidOperationException.
            convert = MiscUtil.Linq.ExpressionCompiler.CompileUnary<TValue, TResult>(body => Expression.Convert(body, typeof(TResult)));
            add = MiscUtil.Linq.ExpressionCompiler.CompileBinaryOrConvert<TResult, TValue, TResult>(Expression.Add, true);
            subtract = MiscUtil.Linq.ExpressionCompiler.CompileBinaryOrConvert<TResult, TValue, TResult>(Expression.Subtract, true);
            multiply = MiscUtil.Linq.ExpressionCompiler.CompileBinaryOrConvert<TResult, TValue, TResult>(Expression.Multiply, true);
            divide = MiscUtil.Linq.ExpressionCompiler.CompileBinaryOrConvert<TResult, TValue, TResult>(Expression.Divide, true);
        }

        public static Func<TValue, TResult> Convert { get { return convert; } }
        public static Func<TResult, TValue, TResult> Add { get { return add; } }
        public static Func<TResult, TValue, TResult> Subtract { get { return subtract; } }
        public static Func<TResult, TValue, TResult> Multiply { get { return multiply; } }
        public static Func<TResult, TValue, TResult> Divide { get { return divide; } }
    }

    /// <summary>
    /// Static class to expose built-in operators as delegates.
    /// </summary>
    /// <typeparam name="T">The operand type</typeparam>
    // Creates method groups for builtin operators.
    public static class ComparisonBinder<T>
    {
        /// <summary>
        /// The running-total strategy is chosen in the static constructor by whether T is
        /// Nullable&lt;&gt;, another value type, or a reference type.
        /// </summary>
        private static readonly IAccumulator<T> accumulator;
        private static readonly T defaultValue;

        private static readonly Func<T, T> negate;
        private static readonly Func<T, T> not;

        private static readonly Func<T, T, T> or;
        private static readonly Func<T, T, T> and;
        private static readonly Func<T, T, T> xor;
        private static readonly Func<T, T, T> add;
        private static readonly Func<T, T, T> subtract;
        private static readonly Func<T, T, T> multiply;
        private static readonly Func<T, T, T> divide;
        private static readonly Func<T, T, Boolean> equal;
        private static readonly Func<T, T, Boolean> notEqual;
        private static readonly Func<T, T, Boolean> greaterThan;
        private static readonly Func<T, T, Boolean> lessThan;
        private static readonly Func<T, T, Boolean> greaterThanOrEqual;
        private static readonly Func<T, T, Boolean> lessThanOrEqual;

        internal static IAccumulator<T> Accumulator { get { return accumulator; } }
        /// <summary>
        /// Zero is not always default(T). For a Nullable&lt;U&gt; it is U's default wrapped, so
        /// Zero for int? is 0, not null. For reference types it is null.
        /// </summary>
        public static T Zero { get { return defaultValue; } }

        public static Func<T, T> Negate { get { return negate; } }
        public static Func<T, T> Not { get { return not; } }

        public static Func<T, T, T> Or { get { return or; } }
        public static Func<T, T, T> And { get { return and; } }
        public static Func<T, T, T> Xor { get { return xor; } }
        public static Func<T, T, T> Add { get { return add; } }
        public static Func<T, T, T> Subtract { get { return subtract; } }
        public static Func<T, T, T> Multiply { get { return multiply; } }
        public static Func<T, T, T> Divide { get { return divide; } }
        public static Func<T, T, Boolean> Equal { get { return equal; } }
        public static Func<T, T, Boolean> NotEqual { get { return notEqual; } }
        public static Func<T, T, Boolean> GreaterThan { get { return greaterThan; } }
        public static Func<T, T, Boolean> LessThan { get { return lessThan; } }
        public static Func<T, T, Boolean> GreaterThanOrEqual { get { return greaterThanOrEqual; } }
        public static Func<T, T, Boolean> LessThanOrEqual { get { return lessThanOrEqual; } }

        /// <summary>
        /// This runs once per closed T, so later operator calls are plain delegate invocations.
        /// </summary>
        static ComparisonBinder()
        {
            add = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, T>(Expression.Add);
            subtract = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, T>(Expression.Subtract);
            divide = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, T>(Expression.Divide);
            multiply = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, T>(Expression.Multiply);

            greaterThan = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, bool>(Expression.GreaterThan);
            greaterThanOrEqual = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, bool>(Expression.GreaterThanOrEqual);
            lessThan = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, bool>(Expression.LessThan);
            lessThanOrEqual = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, bool>(Expression.LessThanOrEqual);
            equal = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, bool>(Expression.Equal);
            notEqual = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, bool>(Expression.NotEqual);

            negate = MiscUtil.Linq.ExpressionCompiler.CompileUnary<T, T>(Expression.Negate);
            // And, Or and Xor map to bitwise/logical operators. They work on integers and bool but
            // become throwing delegates for a type such as double.
            and = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, T>(Expression.And);
            or = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, T>(Expression.Or);
            not = MiscUtil.Linq.ExpressionCompiler.CompileUnary<T, T>(Expression.Not);
            xor = MiscUtil.Linq.ExpressionCompiler.CompileBinary<T, T, T>(Expression.ExclusiveOr);

            var type = typeof(T);
            // The Nullable branch has to be tested first. Nullable<U> is also a value type, and
            // passing it to NullableAccumulator<> would break that class's struct constraint.
            if (type.IsValueType && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                var underlyingType = type.GetGenericArguments()[0];
                defaultValue = (T)Activator.CreateInstance(underlyingType);
                // NullableAccumulator<U> is built on the underlying type and used through its
                // IAccumulator<Nullable<U>> side, which skips null items.
                accumulator = (IAccumulator<T>)Activator.CreateInstance(typeof(NullableAccumulator<>).MakeGenericType(underlyingType));
            }
            else
            {
                defaultValue = default(T);
                if (type.IsValueType)
                {
                    // A plain value type is never null, so this accumulator adds every item.
                    accumulator = (IAccumulator<T>)Activator.CreateInstance(typeof(NullableAccumulator<>).MakeGenericType(type));
                }
                else
                {
                    accumulator = (IAccumulator<T>)Activator.CreateInstance(typeof(ReferenceAccumulator<>).MakeGenericType(type));
                }
            }
        }
    }

    /// <summary>
    /// The class implements the accumulator twice: for U every value counts, and for U? null values
    /// are ignored. Which behavior a caller gets depends on the interface it was cast to.
    /// </summary>
    internal sealed class NullableAccumulator<T> : IAccumulator<T>, IAccumulator<Nullable<T>> where T : struct
    {
        bool IAccumulator<T>.HasValue(T value) => true;
        bool IAccumulator<T>.TryAccumulate(ref T total, T value)
        {
            // This uses T's compiled Add, so a T with no + operator throws
            // InvalidOperationException here.
            total = ComparisonBinder<T>.Add(total, value);
            return true;
        }
        bool IAccumulator<Nullable<T>>.HasValue(Nullable<T> value) => value.HasValue;
        bool IAccumulator<Nullable<T>>.TryAccumulate(ref Nullable<T> total, Nullable<T> value)
        {
            if (value.HasValue)
            {
                // A null total takes the first non-null value, so a total may start as null.
                // Starting from null and feeding 3, null, 4 gives 3, then false with the total
                // still 3, then 7.
                total = total.HasValue ? ComparisonBinder<T>.Add(total.GetValueOrDefault(), value.GetValueOrDefault()) : value;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// This is the same null-skipping total for reference types. A null item returns false and
    /// leaves the total unchanged.
    /// </summary>
    internal sealed class ReferenceAccumulator<T> : IAccumulator<T> where T : class
    {
        public bool HasValue(T value) => value != null;
        public bool TryAccumulate(ref T total, T value)
        {
            if (value != null)
            {
                // The first non-null value is stored without calling Add, so a type with no +
                // operator still succeeds for a single item.
                total = total == null ? value : ComparisonBinder<T>.Add(total, value);
                return true;
            }
            return false;
        }
    }
}
