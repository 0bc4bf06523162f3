using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    /// <summary>
    /// A supplier for member values of the arrayed part of plain instance data block.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply.IValueDbMemberArraySupplier" />
    internal class PlainArrayMemberSupplier : IValueDbMemberArraySupplier
    {
        /// <summary>
        /// All value logic is delegated to this selection; the class only adds null checks and the
        /// algorithm tag.
        /// </summary>
        private readonly IValueSelection m_ValueSelection;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlainArrayMemberSupplier"/> class.
        /// </summary>
        /// <param name="valueSelection">The method to select a certain value from a operating data object.</param>
        /// <param name="handledAlgortihm"> The algortihm the supplier handles.</param>
        /// <exception cref="System.ArgumentNullException">valueSelection</exception>
        public PlainArrayMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgortihm)
        {
            if (valueSelection == null)
            {
                throw new ArgumentNullException("valueSelection");
            }

            m_ValueSelection = valueSelection;
            // The algorithm is set by the caller, so one class can serve several parameter types.
            HandledAlgorithm = handledAlgortihm;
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
        /// Gets the values for a member of a data block.
        /// </summary>
        /// <param name="memberSupply">The namespace local data type member supply including the source and target information.</param>
        /// <returns>An array of values.</returns>
        public long[] GetValues(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            // The length and order of the array are what the selection returns; no check against
            // the member is made here.
            return m_ValueSelection.GetArrayValues(memberSupply);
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
