using System;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public class SplStringTypeUtilities : ISplStringTypeUtilities
    {
        #region Private members

        /// <summary>
        /// Private constructor. For the usage of an instance see <see cref="Instance"/>.
        /// </summary>
        private SplStringTypeUtilities()
        {
        }

        // maximal size of a "standard" String
        private const uint c_MaxStringLength = 254;

        // maximal size of a "Wide String"
        private const uint c_MaxWStringLength = 16382;

        #endregion
        //-----------------------------------------------------------------
        #region Implementation of ISplStringTypeUtilities

        //-----------------------------------------------------------------
        /// <summary>
        /// Validates the length of a "standard" String.
        /// </summary>
        /// <param name="length">Length as given int he declaration</param>
        /// <returns>True, if number is within range</returns>
        /// <returns>False, if number is out of range</returns>
        public bool IsValidStringLength( uint length )
        {
            // Zero is accepted here; only the upper limit of 254 is checked, so "String[0]" parses
            // as a known length of 0.
            return length <= c_MaxStringLength;
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Validates the length of a "Wide String".
        /// </summary>
        /// <param name="length">Length as given int he declaration</param>
        /// <returns>True, if number is within range</returns>
        /// <returns>False, if number is out of range</returns>
        public bool IsValidWStringLength( uint length )
        {
            // Same rule with an upper limit of 16382 characters.
            return length <= c_MaxWStringLength;
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Extracts various details from a string, which specifies the a String name.
        /// Looks like the names, which are used in Configuration dialog of Math, etc.
        /// 
        /// e.g. "String [254]", "WString [4]"
        /// 
        /// Does NOT look like the, which are used by STL (String #a) or by KOP (no chance to decide),
        /// because this methoid only parses the names, and does not decide itself,
        /// whether the name is (currently) an allowed name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SplStringTypeData TryExtractStringDataFromName(string name)
        {
            // Null or empty names return the default struct, which reports TypeClass
            // UnknownOrVariable.
            if (string.IsNullOrEmpty(name))
            {
                return new SplStringTypeData();
            }

            // remove all spaces (math client inserts a blank itself, but user may also insert a specified number of space
            name = name.Replace( " ", "" );

            // String or WString, both constist of two parts, prefix and "[xxx]"
            bool isString = name.StartsWith( "string", StringComparison.OrdinalIgnoreCase );
            // "wstring" does not start with "string", so at most one of the two flags is set.
            bool isWideString = name.StartsWith( "wstring", StringComparison.OrdinalIgnoreCase );

            if ( !isString && !isWideString )
            {
                // no String type
                return new SplStringTypeData();
            }

            // find range enclosing the length of the String
            var startStringLength = name.IndexOf( "[", StringComparison.Ordinal ) + 1;

            // IndexOf returns -1 when missing, so adding 1 gives 0; a "[" at position 0 also gives
            // 1 and is rejected later by the prefix length checks.
            if ( startStringLength <= 0 ) // not found (Name = -1), found first (Name = 0)
            {
                // maybe the type without known size?
                if ( isString && name.Length == 6 )
                {
                    // is "STRING"
                    return SplStringTypeData.CreateForUnknownLengthString();
                }

                // Length 6 or 7 after removing spaces means the name is exactly the prefix;
                // "Stringx" fails because it has length 7 but isString is true, not isWideString.
                if ( isWideString && name.Length == 7 )
                {
                    // is "WSTRING"
                    return SplStringTypeData.CreateForUnknownLengthWString();
                }
                // nothing found, no trailing "[" and no number
                return new SplStringTypeData();
            }
            // The search starts after "[", so a "]" before it is ignored.
            var endStringLength = name.IndexOf( "]", startStringLength, StringComparison.Ordinal );

            if ( endStringLength < 0 || endStringLength != name.Length - 1 ) // not found, no trailing "]", or text after "]"
            {
                return new SplStringTypeData();
            }

            // extract length from name -- there could be wrong data, which can't be converted to an uint
            var dataString = name.Substring( startStringLength, endStringLength - startStringLength );
            uint stringLength;

            // TryParse rejects signs that go negative, non-digits, an empty "[]" and values above
            // uint.MaxValue; text after "]" has already been rejected above.
            if ( !uint.TryParse( dataString, out stringLength ) )
            {
                return new SplStringTypeData();
            }

            // we have a wstring and validate the length of the prefix part and the length as well
            if ( isWideString && startStringLength == 8 && IsValidWStringLength( stringLength ) )
            {
                return SplStringTypeData.CreateForKnownLengthWString( stringLength );
            }

            // we have a string and validate the length of the prefix part and the length as well
            if ( isString && startStringLength == 7 && IsValidStringLength( stringLength ) )
            {
                return SplStringTypeData.CreateForKnownLengthString( stringLength );
            }
            // does not match any valid name (i.e. this name would not provoke a custom String or WString type)
            return new SplStringTypeData();
        }

        /// <summary>
        /// Gets the singleton instance of this class
        /// </summary>
        public static ISplStringTypeUtilities Instance
        {
            // Initialised once with the type; the private constructor keeps this the only
            // instance.
            get;
        } = new SplStringTypeUtilities();

        #endregion Implementation of ISplStringTypeUtilities
    }
}
