/*
 * Supplies every requested value-DB member by passing it straight to an injected IValueSelection,
 * tagging itself with the algorithm given at construction.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
	using System;

    internal class PlainMemberSupplier : IValueDbMemberSupplier
    {
        private readonly IValueSelection m_ValueSelection;

        public PlainMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgortihm)
        {
            if (valueSelection == null)
            {
                throw new ArgumentNullException(nameof(valueSelection));
            }
            this.m_ValueSelection = valueSelection;
            // Stored without validation and only reported back through HandledAlgorithm.
            this.HandledAlgorithm = handledAlgortihm;
        }

        public FailsafeLibraryPlusBlockParamType HandledAlgorithm { get; }

        /// <summary>
        /// Claims every non-null member, so no member is ever filtered out here; null throws.
        /// </summary>
        public bool NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException(nameof(memberSupply));
            }
            return true;
        }

        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException(nameof(memberSupply));
            }
            // Delegates wholly to the selection, so any failure for an unknown target or member
            // comes from there; only scalar values are served, with no array path.
            return this.m_ValueSelection.GetValue(memberSupply);
        }
    }
}
