using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Defines Operand Type along with a Section Information.
    /// </summary>
    public sealed class OperandTypeAndSection
    {
        /// <summary>
        /// Initializes a new instance of the  <see cref="OperandTypeAndSection"/> class.
        /// </summary>
        /// <param name="operandType">The type of the operand..</param>
        /// <param name="section">The section of the operand.</param>
        public OperandTypeAndSection(TypeClass operandType, Section section)
        {
            m_OperandType = operandType;
            m_Section = section;
        }

        /// <summary>
        /// Gets the type of the operand.
        /// </summary>
        public TypeClass OperandType => m_OperandType;

        /// <summary>
        /// Gets the section of the operand.
        /// </summary>
        public Section Section => m_Section;

        private readonly TypeClass m_OperandType;
        private readonly Section m_Section;
    }
}
