/*
 * Supplies F_USER_STRUC_DS_CRC as the structured data CRC that ProfisafeConstants computes for the
 * UDT of the current data block's communication, obtained through the base class's FCommunication.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class ProfisafeStructuredDataCrcValueSupplier : CoverValueSupplierBase
    {
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.F_USER_STRUC_DS_CRC;

        protected override long GetValue()
        {
            return ProfisafeConstants.GetStructuredDataCrcValueFor(FCommunication.Udt);
        }
    }
}
