using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Creation of <see cref="Option{TValue}"/> values and the operations on them; a null value is no value.
    /// </summary>
    public static class Option
    {
        public static Option<T> Some<T>(T value) => Option<T>.Some(value);

        public static Option<T> None<T>() => Option<T>.None;

        public static Option<T> AsOption<T>(T value) => value == null ? Option<T>.None : Option<T>.Some(value);

        /// <summary>
        /// The only element of the sequence; no value when the sequence is empty or holds more than one.
        /// </summary>
        public static Option<T> SingleOptional<T>(IEnumerable<T> values)
        {
            var firstTwo = values.Take(2).ToList();
            return firstTwo.Count == 1 ? AsOption(firstTwo[0]) : Option<T>.None;
        }

        public static bool IsSome<T>(this Option<T> option) => option.IsSome(out _);

        public static bool IsNone<T>(this Option<T> option) => !option.IsSome(out _);

        public static Option<TOut> Map<TIn, TOut>(this Option<TIn> option, Func<TIn, TOut> map)
            => option.IsSome(out TIn value) ? AsOption(map(value)) : Option<TOut>.None;

        public static Option<TOut> Bind<TIn, TOut>(this Option<TIn> option, Func<TIn, Option<TOut>> bind)
            => option.IsSome(out TIn value) ? bind(value) : Option<TOut>.None;

        public static TResult Match<T, TResult>(this Option<T> option, Func<T, TResult> some, Func<TResult> none)
            => option.IsSome(out T value) ? some(value) : none();

        public static T ValueOr<T>(this Option<T> option, T alternative)
            => option.IsSome(out T value) ? value : alternative;

        /// <summary>
        /// The value; with no value, the given default (the default of its type unless one is given).
        /// </summary>
        public static T ValueOrDefault<T>(this Option<T> option, T defaultValue = default(T)) => option.ValueOr(defaultValue);

        /// <summary>
        /// The value; with no value, the given exception is thrown, or an <see cref="InvalidOperationException"/>.
        /// </summary>
        public static T ValueOrThrow<T>(this Option<T> option, Exception exception = null)
        {
            if (option.IsSome(out T value))
            {
                return value;
            }
            throw exception ?? new InvalidOperationException("The option of " + typeof(T).Name + " has no value.");
        }

        /// <summary>
        /// The values of the options that have one.
        /// </summary>
        public static IEnumerable<T> DiscardEmpty<T>(this IEnumerable<Option<T>> options)
        {
            foreach (var option in options)
            {
                if (option.IsSome(out T value))
                {
                    yield return value;
                }
            }
        }
    }
}
