using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching.Algorithms
{
   /// <summary>
   /// Dictionary of buckets where bucket is list of matched objects sharing same hash. The hash is computed using the <code>IMatchHashProvider</code>.
   /// The number of buckets is adjusted to smallest number larger than the number of items being placed in dictionary (prime).
   /// </summary>
   /// <typeparam name="T1">Type of left items which will be inserted into the buckets</typeparam>
   /// <typeparam name="T2">Type of right items with which left items will be matched</typeparam>
   internal class BucketDictionary<T1, T2>
   {
      private class Bucket : List<T1> { }

      private readonly IList<Bucket> m_Buckets;
      private readonly IMatchHashProvider<T1, T2> m_HashProvider;

      private const int Lower31BitsMask = 0x7FFFFFFF;

      /// <summary>
      /// Create dictionary of buckets using provided hash provider and populate it with items.
      /// </summary>
      /// <param name="identityProvider">Provider of hashes from items</param>
      /// <param name="items">Items to be placed in a particular bucket</param>
      /// <exception cref="ArgumentNullException">Thrown when any of the inputs is <code>null</code></exception>
      public BucketDictionary(IMatchHashProvider<T1, T2> identityProvider, IReadOnlyCollection<T1> items)
      {
         if (items == null)
            throw new ArgumentNullException(nameof(items));

         m_HashProvider = identityProvider ?? throw new ArgumentNullException(nameof(identityProvider));

         int capacity = CalculateCapacity(items.Count);

         // Bucket arrays at or above this size in bytes (reference size times count) go into a
         // PEArray instead of a plain array, which keeps the single allocation below the large
         // object heap threshold; with 8-byte references that starts at 10,622 buckets.
         if (capacity >= 84983 / IntPtr.Size)
         {
            m_Buckets = new PEArray<Bucket>(capacity);

            // The PEArray starts empty, so it is filled with null slots to reach the full count
            // before indexing by bucket.
            for (int i = 0; i < capacity; i++)
            {
               m_Buckets.Add(null);
            }
         }
         else
         {
            m_Buckets = new Bucket[capacity];
         }

         // Duplicate hashes share a bucket in insertion order, so earlier left items are tried
         // first during matching.
         foreach (var item in items)
         {
            int hash = m_HashProvider.GetHashCode(item);
            int bucketIndex = GetBucketIndex(hash);

            Bucket bucket = m_Buckets[bucketIndex];

            // Buckets are created lazily; empty slots stay null and GetBucket maps them to an
            // empty list.
            if (bucket == null)
            {
               bucket = new Bucket();
               m_Buckets[bucketIndex] = bucket;
            }

            bucket.Add(item);
         }
      }

      /// <summary>
      /// Returns the index of the bucket which is determined by mask of lower 31 bits of provided id and modulo bucket count.
      /// </summary>
      /// <param name="hash">Hash code of a sought item</param>
      /// <returns>Index of the bucket</returns>
      private int GetBucketIndex(int hash)
      {
         // Clearing the sign bit keeps the modulo non-negative; for example hash -1 becomes
         // 2,147,483,647, and with 11 buckets that gives index 1.
         hash &= Lower31BitsMask;
         return hash % m_Buckets.Count;
      }

      /// <summary>
      /// Calculate capacity of dictionary of buckets. It is always greater than the number of matching items.
      /// </summary>
      /// <param name="minCapacity">Minimum capacity of the dictionary - number of items to be placed into it</param>
      /// <returns>Capacity of the dictionary to be used</returns>
      private int CalculateCapacity(int minCapacity)
      {
         // The first table entry not below the item count is chosen, e.g. 100 items give 107
         // buckets and 0 items give 11.
         var capacity = new []{ 11, 23, 37, 59, 89, 107, 131, 163, 197, 239, 293, 353, 431, 521, 631, 761, 887, 1013, 1153, 1327, 1523, 1723, 1933, 2137, 2333, 2557, 2801, 3067, 3371, 3701,
                                   4049, 4457, 4861, 5281, 5711, 6143, 6761, 7541, 8419, 9227, 10597, 12007, 14557, 20639, 27277, 34807, 40933, 48869, 60091, 75577, 93329, 104729};

         foreach (int size in capacity)
         {
            if (size >= minCapacity)
            {
               return size;
            }
         }

         // Above the largest table entry the item count itself is used, so the bucket count is
         // then no longer guaranteed to be prime or larger than the item count.
         return minCapacity;
      }

      /// <summary>
      /// Finds bucket of matching blocks of given software block.
      /// </summary>
      /// <param name="searchedItem">Block by which the bucket should be found</param>
      /// <returns>List of blocks with same identity as searched one or an empty list if the bucket does not exist</returns>
      public IReadOnlyList<T1> GetBucket(T2 searchedItem)
      {
         int hash = m_HashProvider.GetHashCode(searchedItem);
         int index = GetBucketIndex(hash);

         // A missing bucket yields a shared empty array, so callers always get a non-null list.
         return m_Buckets[index] ?? (IReadOnlyList<T1>)Array.Empty<T1>();
      }
   }
}
