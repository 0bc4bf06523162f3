/*
 * Splits a sequence into consecutive arrays of at most chunkSize elements, reading the source once
 * through a single enumerator and yielding each array as soon as it is full. For example, five
 * items with a chunk size of 2 give [a, b], [c, d] and [e].
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	internal static class EnumerableExtensions
    {
        /// <summary>
        /// Creates a collection of chunks from a single enumerable collection.
        /// </summary>
        /// <param name="source">The enumerable collection to chunkify.</param>
        /// <param name="chunkSize">The maximum size of the individual chunks.</param>
        public static IEnumerable<T[]> Chunkify<T>(this IEnumerable<T> source, int chunkSize)
        {
            // Because the method is an iterator, these argument checks run only when the caller
            // first calls MoveNext on the result, not when Chunkify itself is called.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (chunkSize < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(chunkSize), "Parameter must not be less than 1.");
            }

            var chunk = new T[chunkSize];
            var nextIndex = 0;
            using (var enumerator = source.GetEnumerator())
            while (enumerator.MoveNext())
            {
                chunk[nextIndex++] = enumerator.Current;

                if (nextIndex >= chunkSize)
                {
                    // A new array is allocated after each yield, so a caller may keep a returned
                    // chunk without it being overwritten by later elements.
                    yield return chunk;

                    chunk = new T[chunkSize];
                    nextIndex = 0;
                }
            }

            // The trailing partial chunk is copied to an array of exactly nextIndex elements; if
            // the count divides evenly, nothing extra is yielded.
            if (nextIndex > 0)
            {
                var lastChunk = new T[nextIndex];
                Array.Copy(chunk, lastChunk, nextIndex);
                yield return lastChunk;
            }
        }
    }
}
