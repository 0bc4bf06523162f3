/*
 * Maps operand type classes to fixed numeric identifiers used in signature calculation, from two
 * tables that are built once in the constructor and only read afterwards. Plain lookups use a flat
 * table keyed by the operand type. Coded lookups use a nested table keyed first by the coded
 * operand type and then by its plain type. GetCommonDataTypeIdentifier chooses the table through
 * fromPlain and throws FunctionalSignatureException for any pair it cannot map.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <SUMMARY>
    /// class for mapping the type for signature calculation length
    /// </SUMMARY>
    internal class DataTypeMapper : IDataTypeMapper
    {
        public DataTypeMapper() { InitDictionaries(); }

        /// <summary>
        /// Example: fromPlain true with TC_INT returns 15; fromPlain false with TC_CHAR and plain
        /// type TC_DINT returns 16; on the plain path plainOperandType is ignored.
        /// </summary>
        public uint GetCommonDataTypeIdentifier(TypeClass operandType, Boolean fromPlain, TypeClass? plainOperandType = null)
        {
            if (fromPlain)
            {
                // A plain type missing from the table falls through to the shared exception after
                // the if/else.
                if (m_PlainTypeLength.ContainsKey(operandType))
                {
                    return (uint)m_PlainTypeLength[operandType];
                }
            }
            else
            {
                // This check runs before the table lookup, so a coded call without a plain type
                // throws even when the coded type is unknown.
                if (!plainOperandType.HasValue)
                {
                    throw new FunctionalSignatureException("Plain operand type may not be null for coded signature calculation.");
                }

                if (m_CodedTypeLength.ContainsKey(operandType))
                {

                    // The coded type is known but this plain pairing is not listed; the message
                    // names both types.
                    if (!(m_CodedTypeLength[operandType].ContainsKey(plainOperandType.Value)))
                    {
                        var exceptionText = String.Format("Unknown mapped plain operand type {0} for coded type {1}", plainOperandType, operandType);
                        throw new FunctionalSignatureException(exceptionText);
                    }

                    return (uint)m_CodedTypeLength[operandType][plainOperandType.Value];                    
                }
            }

            // Reached when the operand type is absent from the table selected by fromPlain.
            var exText = String.Format("Tried to get a nonexistent operand type mapping for '{0}'", operandType);
            throw new FunctionalSignatureException(exText);
        }

        private void InitDictionaries()
        {
            // The capacity of 16 is only a starting size; 25 entries are added and the dictionary
            // grows. Several types share a value (TC_DINT and TC_REAL give 16, TC_INT and TC_TIMER
            // give 15, TC_TIME_OF_DAY and TC_DATE_AND_TIME give 631), so the result does not tell
            // those types apart.
            m_PlainTypeLength = new Dictionary<TypeClass, Int16>(16);
            m_PlainTypeLength.Add(TypeClass.TC_BOOL, 8);
            m_PlainTypeLength.Add(TypeClass.TC_BIT, 7);
            m_PlainTypeLength.Add(TypeClass.TC_OTHER, 6);
            m_PlainTypeLength.Add(TypeClass.TC_REFERENCE, 937);
            m_PlainTypeLength.Add(TypeClass.TC_DINT, 16);
            m_PlainTypeLength.Add(TypeClass.TC_CHAR, 32);
            m_PlainTypeLength.Add(TypeClass.TC_INT, 15);
            m_PlainTypeLength.Add(TypeClass.TC_BYTE, 31);
            m_PlainTypeLength.Add(TypeClass.TC_WSTRING, 35);
            m_PlainTypeLength.Add(TypeClass.TC_WORD, 48);
            m_PlainTypeLength.Add(TypeClass.TC_DWORD, 313);
            m_PlainTypeLength.Add(TypeClass.TC_STATE, 479);
            m_PlainTypeLength.Add(TypeClass.TC_LWORD, 523);
            m_PlainTypeLength.Add(TypeClass.TC_TIME_OF_DAY, 631);
            m_PlainTypeLength.Add(TypeClass.TC_DATE_AND_TIME, 631);
            m_PlainTypeLength.Add(TypeClass.TC_REAL, 16);
            m_PlainTypeLength.Add(TypeClass.TC_TIMER, 15);
            m_PlainTypeLength.Add(TypeClass.TC_TIME, 315);
            m_PlainTypeLength.Add(TypeClass.TC_ANY, 47);
            m_PlainTypeLength.Add(TypeClass.TC_STRING, 64);
            m_PlainTypeLength.Add(TypeClass.TC_SINT, 757);
            m_PlainTypeLength.Add(TypeClass.TC_S_BLOCK_PATTERN, 977);
            m_PlainTypeLength.Add(TypeClass.TC_DATE, 1187);
            m_PlainTypeLength.Add(TypeClass.TC_TIME_OF_DATE, 1188);
            m_PlainTypeLength.Add(TypeClass.TC_COUNTER, 1231);


            // There are 16 outer entries; TC_WBYTE and TC_WCHAR appear only here, so they map only
            // on the coded path. Each inner value matches the plain table's value for its inner
            // type, except TC_SINT with plain TC_CHAR, which gives 757 where plain TC_CHAR gives
            // 32.
            m_CodedTypeLength = new Dictionary<TypeClass, IDictionary<TypeClass, short>>(15)
            {
                //Typklasse BOOLEAN (1)
                {TypeClass.TC_BOOL, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_BOOL, 8}}
                },

                //Typklasse BIT (0) (dieser Typklasse gehoeren alle Typen an, die als BOOL behandelt werden muessen)
                {TypeClass.TC_BIT, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_BIT, 7}}
                },

                //Typklasse REFERENCE (255)
                {TypeClass.TC_REFERENCE, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_REFERENCE, 937}}
                },
                //Typklasse CHAR (7)
                {TypeClass.TC_CHAR, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_BOOL, 8},
                        {TypeClass.TC_DINT, 16},
                        {TypeClass.TC_INT, 15},
                        {TypeClass.TC_SINT, 757}}
                },

                //Typklasse STRING (50)
                {TypeClass.TC_STRING, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_CHAR, 32},
                        {TypeClass.TC_WSTRING, 35},
                        {TypeClass.TC_ANY, 47},
                        {TypeClass.TC_SINT, 757}}
                },

                //Typklasse BYTE (6)
                {TypeClass.TC_BYTE, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_INT, 15}}
                },

                //Typklasse WBYTE (51)
                {TypeClass.TC_WBYTE, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_BYTE, 31}}
                },

                //Typklasse WCHAR (64)
                {TypeClass.TC_WCHAR, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_WSTRING, 35}}
                },

                //Typklasse WORD (20)
                {TypeClass.TC_WORD, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_WORD, 48}}
                },

                //Typklasse DWORD (17)
                {TypeClass.TC_DWORD, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_DWORD, 313},
                        {TypeClass.TC_TIME, 315}}
                },

                //Typklasse STATE (21)
                {TypeClass.TC_STATE, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_STATE, 479}}
                },

                //Typklasse LWORD (254) = LWORD
                {TypeClass.TC_LWORD, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_LWORD, 523}}
                },

                //Typklasse SPECIAL_WORD (23) = TimeOfDay
                {TypeClass.TC_TIME_OF_DAY, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_TIME_OF_DAY, 631}}
                },

                //Typklasse TIME (37)
                {TypeClass.TC_TIME, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_TIME, 315}}
                },

                //Typklasse TIMER (151) = TIMER
                {TypeClass.TC_TIMER, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_TIMER, 15}}
                },

                //Typklasse SINT (16)
                {TypeClass.TC_SINT, new Dictionary<TypeClass, Int16>()
                    {{TypeClass.TC_CHAR, 757},
                        {TypeClass.TC_SINT, 757}}
                }

            };
        }
        /// <summary>
        /// Keyed by operand type; read only when fromPlain is true.
        /// </summary>
        private IDictionary<TypeClass, Int16> m_PlainTypeLength;
        /// <summary>
        /// Outer key is the coded operand type, inner key the plain operand type that is allowed
        /// with it.
        /// </summary>
        private IDictionary<TypeClass, IDictionary<TypeClass, Int16>> m_CodedTypeLength;
    }

}
