using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.CodeGeneration
{
   /// <summary>
   /// Represents a range of values of type T. The type T has to be comparable with itself.
   /// A range is given by a lower bound and an upper bound. The both bounds can be included or excluded.
   /// A value is in the range if:
   /// LowerBound &lt; Value &lt; UpperBound
   /// 
   /// Examples: 
   ///  Range(2, true , 6, false) represents the range 2 &lt; Value &lt;= 6 or (2,6]
   ///  Range(2, false, 6, false) represents the range 2 &lt;= Value &lt;= 6 or [2,6]
   /// </summary>
   /// <typeparam name="T">Type must provide an implementation of CompareTo</typeparam>
   public struct Range<T> : IEquatable<Range<T>> where T : IComparable<T>
   {
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="lowerBound">Lower bound of this range. Value has to be greater than the lower bound.</param>
      /// <param name="lowerBoundExcluded">This flag is 'false' if the value equal to the lower bound is allowed.
      /// This flag is 'true' if the value equal to the lower bound is not allowed.
      /// </param>
      /// <param name="higherBound">Upper bound of this range. Value has to be lower than the upper bound.</param>
      /// <param name="higherBoundExcluded">This flag is 'false' if the value equal to the upper bound is allowed.
      /// This flag is 'true' if the value equal to the upper bound is not allowed.
      /// </param>
      public Range(T lowerBound, bool lowerBoundExcluded, T higherBound, bool higherBoundExcluded)
      {
         // The bounds are not checked against each other. If LowerBound is above UpperBound,
         // Contains returns false for every value.
         LowerBound = lowerBound;
         LowerBoundExcluded = lowerBoundExcluded;
         UpperBound = higherBound;
         UpperBoundExcluded = higherBoundExcluded;
      }

      /// <summary>
      /// Lower bound of this range. Only values greater than this value will be in the range.
      /// </summary>
      public T LowerBound { get; }
      /// <summary>
      /// This flag is 'false' if the value equal to the lower bound is allowed.
      /// This flag is 'true' if the value equal to the lower bound is not allowed.
      /// </summary>
      public bool LowerBoundExcluded { get; }
      /// <summary>
      /// Upper bound of this range. Only values smaller than this value will be in the range.
      /// </summary>
      public T UpperBound { get; }
      /// <summary>
      /// This flag is 'false' if the value equal to the upper bound is allowed.
      /// This flag is 'true' if the value equal to the upper bound is not allowed.
      /// </summary>
      public bool UpperBoundExcluded { get; }

      /// <summary>
      /// Returns true if this range contains the specified value. 
      /// </summary>
      /// <param name="value">Value to be checked. Must be comparable to the bounds.</param>
      /// <returns>True if LowerBound &lt; value &lt; UpperBound</returns>
      public bool Contains(T value)
      {
         // CompareTo is called on the bounds, so a null bound of a reference type throws
         // NullReferenceException.
         var compLower = LowerBound.CompareTo(value);
         // A tie passes only for an included bound. For Range(2, true, 6, false), Contains(2) is
         // false while Contains(4) and Contains(6) are true.
         var compLowerOk = compLower < 0 || (!LowerBoundExcluded && compLower == 0);

         var compUpper = UpperBound.CompareTo(value);
         var compUpperOk = compUpper > 0 || (!UpperBoundExcluded && compUpper == 0);
         return compLowerOk && compUpperOk;
      }

      public override string ToString()
      {
         // The brackets follow the Excluded flags, so Range(2, true, 6, false) prints "Range: (2,
         // 6]".
         return string.Format("Range: {0}{1}, {2}{3}", LowerBoundExcluded ? "(" : "[", LowerBound, UpperBound, UpperBoundExcluded ? ")" : "]");
      }
      public bool Equals(Range<T> other)
      {
         // Bounds are compared with Equals rather than CompareTo, so the result can differ from
         // ordering when the two disagree for T.
         return EqualityComparer<T>.Default.Equals(this.LowerBound, other.LowerBound)
             && this.LowerBoundExcluded == other.LowerBoundExcluded
             && EqualityComparer<T>.Default.Equals(this.UpperBound, other.UpperBound)
             && this.UpperBoundExcluded == other.UpperBoundExcluded;
      }

      public override bool Equals(object obj)
      {
         // Only a boxed Range of the same T matches, so a Range<int> never equals a Range<long>.
         return ((obj is Range<T>) && this.Equals((Range<T>)obj));
      }
      public override int GetHashCode()
      {
         // Multiplication binds tighter than ^, and overflow wraps in the default unchecked
         // context. The hash uses the same four fields as Equals, so equal ranges hash alike.
         return ((((EqualityComparer<T>.Default.GetHashCode(this.LowerBound) * 397) ^ LowerBoundExcluded.GetHashCode()) * 397) ^ EqualityComparer<T>.Default.GetHashCode(this.UpperBound)) * 397 ^ UpperBoundExcluded.GetHashCode();
      }
      public static bool operator ==(Range<T> v1, Range<T> v2)
      {
         return v1.Equals(v2);
      }

      public static bool operator !=(Range<T> v1, Range<T> v2)
      {
         return !v1.Equals(v2);
      }
   }
}
