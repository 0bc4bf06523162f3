/*
 * Holds an array dimension as lower and upper bound texts, parsed to integers only on request; the
 * shared DynamicArrayDimension uses "*" for both.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public sealed class ArrayDimension
    {
        public static readonly ArrayDimension DynamicArrayDimension = new ArrayDimension("*", "*");

        public ArrayDimension( string lowerBound, string upperBound )
        {
            // Empty bounds throw ArgumentNullException too, not only null ones.
            if (string.IsNullOrEmpty( lowerBound ))
            {
                throw new ArgumentNullException( "lowerBound" );
            }

            if (string.IsNullOrEmpty( upperBound ))
            {
                throw new ArgumentNullException( "upperBound" );
            }

            LowerBoundValue = lowerBound;
            UpperBoundValue = upperBound;
        }

        public string LowerBoundValue { get; }

        public string UpperBoundValue { get; }

        public int LowerBound
        {
            get
            {
              // Parsed on every read; a non-numeric bound such as "*" makes Convert.ToInt32 throw
              // FormatException.
              return Convert.ToInt32(LowerBoundValue);
            }
        }

        public int UpperBound
        {
            get
            {
                return Convert.ToInt32( UpperBoundValue );
            }
        }

        public override string ToString()
        {
            // Equals is the inherited reference check, so only the shared instance prints "*";
            // bounds "0" and "9" print "0..9".
            return Equals( DynamicArrayDimension )
                ? "*"
                : LowerBoundValue + ".." + UpperBoundValue;
        }
    }
}
