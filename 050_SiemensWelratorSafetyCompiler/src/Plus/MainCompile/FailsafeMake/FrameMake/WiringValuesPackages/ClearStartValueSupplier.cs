/*
 * Supplies a fixed start value for value-DB members handled under the ClearStartValue algorithm.
 * It reports that every member needs supply and returns zero for each, without looking at the
 * member passed in.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    internal class ClearStartValueSupplier : IValueDbMemberSupplier
    {
        public ClearStartValueSupplier()
        {
        }

        #region Implementation of IMemberSupplierBase

        /// <see cref="IMemberSupplierBase{AlgorithmType}.HandledAlgorithm"/>
        public FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.ClearStartValue; }
        }

        #endregion

        #region Implementation of IValueDbMemberSupplierBase

        /// <see cref="IValueDbMemberSupplierBase.NeedsSupply"/>
        public bool NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            // No condition is checked, so every member routed to this supplier is written.
            return true;
        }

        #endregion

        #region Implementation of IValueDbMemberSupplier

        /// <see cref="IValueDbMemberSupplier.GetValue"/>
        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            // The member is not inspected, so the supplied value is zero on every call.
            return 0L;
        }

        #endregion
    }
}
