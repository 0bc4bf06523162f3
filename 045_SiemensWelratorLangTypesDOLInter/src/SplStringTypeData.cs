/*
 * Describes a String or WString type together with whether its maximum length is known and, if so,
 * that length. Instances come from the four factory methods, which fill the privately settable
 * properties through object initializers. TypeClass is guarded in both setter and getter, so
 * anything other than String or WString reads back as UnknownOrVariable. A default-constructed
 * value, as returned by SplStringTypeUtilities for unparsable names, never passes through the
 * setter, which is why the getter repeats the check.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public struct SplStringTypeData
    {
        // types, which are relevant for this structure
        private TypeClass m_TypeClass;

        //-----------------------------------------------------------------
        public static SplStringTypeData CreateForUnknownLengthString()
        {
            // Length 0 here only means no length was given; Kind, not Length, tells this apart
            // from CreateForKnownLengthString(0), which also stores 0 but with KnownLength.
            var data = new SplStringTypeData()
                       {
                           TypeClass = TypeClass.String,
                           Length = 0,
                           Kind = StringKind.UnknownLength
                       };
            return data;
        }

        //-----------------------------------------------------------------
        public static SplStringTypeData CreateForKnownLengthString( uint length )
        {
            // The length is stored as given; range checks such as the 254 limit for String are
            // done by callers like SplStringTypeUtilities before calling this.
            var data = new SplStringTypeData()
                       {
                           TypeClass = TypeClass.String,
                           Length = length,
                           Kind = StringKind.KnownLength
                       };
            return data;
        }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public static SplStringTypeData CreateForUnknownLengthWString()
        {
            var data = new SplStringTypeData()
                       {
                           TypeClass = TypeClass.WString,
                           Length = 0,
                           Kind = StringKind.UnknownLength
                       };
            return data;
        }

        //-----------------------------------------------------------------
        public static SplStringTypeData CreateForKnownLengthWString( uint length )
        {
            // Same as the String factory but with WString; no length range is checked here either.
            var data = new SplStringTypeData()
                       {
                           TypeClass = TypeClass.WString,
                           Length = length,
                           Kind = StringKind.KnownLength
                       };
            return data;
        }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------

        public StringKind Kind { get; private set; }

        //-----------------------------------------------------------------
        public TypeClass TypeClass
        {
            get
            {
                // Re-checked on read because struct fields can bypass the setter, as in
                // default(SplStringTypeData).
                if ( !IsStringType( m_TypeClass ) )
                {
                    return TypeClass.UnknownOrVariable;
                }

                return m_TypeClass;
            }
            private set
            {
                // Coerces any non-string type class to UnknownOrVariable, so the struct never
                // holds a value such as Int.
                m_TypeClass = IsStringType( value )
                                  ? value
                                  : TypeClass.UnknownOrVariable;
            }
        }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public string LengthValue { get; private set; }
        //-----------------------------------------------------------------
        public uint Length { get; private set; }
        //-----------------------------------------------------------------

        /// <summary>
        /// Validates, whether the given parameter (TypeClass.*String)
        /// relays to a "String type", where a maximum length can be specified
        /// Relays to both String and WString, but not for DirectString.
        /// </summary>
        /// <param name="typeClass">Type to be validated</param>
        /// <returns>result of validation</returns>
        private static bool IsStringType( TypeClass typeClass )
        {
            return typeClass == TypeClass.String || typeClass == TypeClass.WString;
        }
    }
}
