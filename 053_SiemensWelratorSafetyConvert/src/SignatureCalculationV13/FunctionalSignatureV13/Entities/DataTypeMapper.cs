/*
 * Maps an operand type to a numeric identifier using two fixed tables built in the constructor: a
 * plain table keyed by a single type, and a coded table keyed by the operand type and then by a
 * plain type. GetCommonDataTypeIdentifier chooses the table from fromPlain. Any missing mapping
 * throws FunctionalSignatureException instead of returning a default. The tables are filled once
 * and not changed afterwards.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class DataTypeMapper : IDataTypeMapper
    {
        /// <summary>
        /// Key1 = PLC Type, SubKey = Plain signature type
        /// </summary>
        private IDictionary<TypeClass, IDictionary<TypeClass, short>> m_CodedTypeLength;
        /// <summary>
        /// The plain table holds one value per type and is used only when fromPlain is true.
        /// </summary>
        private IDictionary<TypeClass, short> m_PlainTypeLength;

        public DataTypeMapper()
        {
            InitDictionaries();
        }

        /// <summary>
        /// When fromPlain is true, plainOperandType is ignored: (BOOL, true) gives 8. When
        /// fromPlain is false it must be given: (DINT, false, INT) gives 16, (DINT, false, DWORD)
        /// throws the unknown-plain-type error, and (DINT, false, null) throws before any lookup.
        /// </summary>
        public uint GetCommonDataTypeIdentifier(TypeClass operandType, bool fromPlain, TypeClass? plainOperandType = null)
        {
            if (fromPlain)
            {
                // A miss here falls through to the general error at the end; for example, LWORD
                // has no plain entry.
                if (m_PlainTypeLength.ContainsKey(operandType))
                    return (uint)m_PlainTypeLength[operandType];
            }
            else
            {
                // This check runs before the outer lookup, so a null plain type throws even for an
                // operand type with no coded entry.
                if (!plainOperandType.HasValue)
                    throw new FunctionalSignatureException("Plain operand type may not be null for coded signature calculation.");

                // An operand type that is not a coded key, such as INT, falls through to the
                // general error at the end.
                if (m_CodedTypeLength.ContainsKey(operandType))
                {
                    if (!m_CodedTypeLength[operandType].ContainsKey(plainOperandType.Value))
                        throw new FunctionalSignatureException(
                            $"Unknown mapped plain operand type {plainOperandType} for coded type {operandType}");
                    // All stored values are positive, so the cast from short keeps them unchanged.
                    return (uint)m_CodedTypeLength[operandType][plainOperandType.Value];
                }
            }
            throw new FunctionalSignatureException($"Tried to get a nonexistent operandtype mapping for '{operandType}'");
        }

        private void InitDictionaries()
        {
            // Values are not unique per type: INSTANCE_DB and FB both map to 631, and WORD and
            // BLOCK_FB both map to 15.
            m_PlainTypeLength = new Dictionary<TypeClass, short>(16)
            {
                {TypeClass.BOOL, 8},
                {TypeClass.BIT, 7},
                {TypeClass.STRING, 937},
                {TypeClass.INT, 16},
                {TypeClass.DINT, 32},
                {TypeClass.WORD, 15},
                {TypeClass.DWORD, 31},
                {TypeClass.LREAL, 35},
                {TypeClass.PID, 48},

                {TypeClass.TIMER, 313},
                {TypeClass.COUNTER, 479},
                {TypeClass.DB_AREA, 523},
                {TypeClass.INSTANCE_DB, 631},
                {TypeClass.FB, 631},

                {TypeClass.BLOCK_FB, 15},
                {TypeClass.BLOCK_FC, 315},

                {TypeClass.POINTER, 64}
            };

            // In every inner entry the value equals the plain table's value for the inner key; for
            // example, DINT with INT gives 16, just like plain INT. A coded lookup therefore
            // matches a plain lookup of its plain type, and both tables must be edited together to
            // keep that true.
            m_CodedTypeLength = new Dictionary<TypeClass, IDictionary<TypeClass, short>>(15)
            {
                {
                    //BOOL
                    TypeClass.BOOL, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.BOOL, 8}
                    }
                },
                {
                    //BIT
                    TypeClass.BIT, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.BIT, 7}
                    }
                },
                {
                    //String
                    TypeClass.STRING, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.STRING, 937}
                    }
                },
                {
                    //INT
                    TypeClass.DINT, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.BOOL, 8},
                        {TypeClass.INT, 16},
                        {TypeClass.WORD, 15}
                    }
                },
                {
                    //Dint
                    TypeClass.POINTER, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.DINT, 32},
                        {TypeClass.LREAL, 35}
                    }
                },
                {
                    //WORD
                    TypeClass.DWORD, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.WORD, 15}
                    }
                },
                {
                    //DWORD
                    TypeClass.LWORD, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.DWORD, 31}
                    }
                },
                {
                    //LREAL
                    TypeClass.LTIME, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.LREAL, 35}
                    }
                },
                {
                    //PID
                    TypeClass.PID, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.PID, 48}
                    }
                },
                {
                    //TIMER
                    TypeClass.TIMER, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.TIMER, 313},
                        {TypeClass.BLOCK_FC,315}
                    }
                },
                {
                    //COUNTER
                    TypeClass.COUNTER, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.COUNTER, 479}
                    }
                },
                {
                    //DB_AREA
                    TypeClass.DB_AREA, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.DB_AREA, 523}
                    }
                },
                {
                    //INSTANCE_DB
                    TypeClass.INSTANCE_DB, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.INSTANCE_DB, 631}
                    }
                },
                {
                    //BLOCK_FC
                    TypeClass.BLOCK_FC, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.BLOCK_FC, 315}
                    }
                },
                {
                    //BLOCK_FB
                    TypeClass.BLOCK_FB, new Dictionary<TypeClass, short>
                    {
                        {TypeClass.BLOCK_FB, 15}
                    }
                }
            };
        }
    }
}
