/*
 * Extension that skips the leading elements matching one predicate, then yields the run that
 * follows as long as a second predicate holds; e.g. skip x<2, take x<6 on 1,2,5,3,6 gives 2,5,3.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class ProtectionLinqExtensions
    {
        public static IEnumerable<TSource> SkipThenTakeWhile<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicateSkip, Func<TSource, bool> predicateTake)
        {
            return source.SkipWhile(predicateSkip).TakeWhile(predicateTake);
        }
    }
}
