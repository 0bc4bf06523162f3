using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    /// <summary>
    /// A supplier for member values of a non-arrayed type of a data block instance.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply.IValueDbMemberSupplier" />
    internal class CodedMemberSupplier : IValueDbMemberSupplier
    {
        /// <summary>
        /// All value logic is delegated to this selection; the class only adds null checks and the
        /// algorithm tag.
        /// </summary>
        private readonly IValueSelection m_ValueSelection;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodedMemberSupplier"/> class.
        /// </summary>
        /// <param name="valueSelection">The value selection.</param>
        /// <param name="handledAlgorithm"> The algorithm the data supplier is handling. </param>
        /// <exception cref="System.ArgumentNullException">valueSelection</exception>
        public CodedMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm)
        {
            // Rejected here so GetValue never has to check the selection.
            if (valueSelection == null)
            {
                throw new ArgumentNullException("valueSelection");
            }

            m_ValueSelection = valueSelection;
            // The algorithm is set by the caller, so one class can serve several parameter types
            // with different selections.
            HandledAlgorithm = handledAlgorithm;
        }

        /// <summary>
        /// Determines whether the member supply needs to provide a coded value.
        /// </summary>
        /// <param name="memberSupply">The namespace local data type member supply including the source and target information.</param>
        /// <returns>true if is value needs to supplied; false otherwise.</returns>
        public bool NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            return true;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="memberSupply">The namespace local data type member supply including the source and target information.</param>
        /// <returns>The coded value.</returns>
        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            // The selection decides the coded value; this supplier does not transform it.
            return m_ValueSelection.GetValue(memberSupply);
        }

        /// <summary>
        /// Gets the algorithm the data supplier is handling.
        /// </summary>
        /// <value>
        /// The algorithm.
        /// </value>
        public FailsafeLibraryPlusBlockParamType HandledAlgorithm { get; }
    }
}
