/*
 * Serves as a value key pairing an AwlOperator with an OperandRange, so two keys built from the
 * same pair compare equal and hash alike. Equality and hashing both read the same two fields,
 * which are set once in the constructor and never changed. The single-argument constructor uses
 * the default range, so it matches only keys built with that same default range.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.STLClassicDIMap
{
    /// <summary>
    /// DIMappingKey
    /// </summary>
    internal class DIMappingKeyV12_0
    {
        private AwlOperator m_AwlOperator;
        private OperandRange m_Range;

        /// <summary>
        /// DIMappingKey
        /// </summary>
        public DIMappingKeyV12_0(AwlOperator awlOperator)
            : this(awlOperator, default(OperandRange))
        {
        }

        /// <summary>
        /// DIMappingKey
        /// </summary>
        public DIMappingKeyV12_0(AwlOperator awlOperator, OperandRange range)
        {
            m_AwlOperator = awlOperator;
            m_Range = range;
        }

        /// <summary>
        /// AwlOperator
        /// </summary>
        public PlcLanguages.PLInterface.AwlOperator AwlOperator
        {
            get { return m_AwlOperator; }
        }

        public OperandRange Range
        {
            get { return m_Range; }
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // The operator and the bitwise complement of the range are ORed together; equal keys
            // always give equal hashes because both values come from the same fields that Equals
            // compares.
            return (int)m_AwlOperator | ~(int)m_Range;
        }

        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DIMappingKeyV12_0)
            {
                // Both fields are compared with enum equality, so a key from the single-argument
                // constructor equals another only if that one also holds the default range.
                return ((obj as DIMappingKeyV12_0).AwlOperator == AwlOperator &&
                        (obj as DIMappingKeyV12_0).Range == Range);
            }
            else
            {
                // For null or any object that is not a key, this falls back to object.Equals,
                // which compares references and so returns false.
                return base.Equals(obj);
            }
        }
    }
}
