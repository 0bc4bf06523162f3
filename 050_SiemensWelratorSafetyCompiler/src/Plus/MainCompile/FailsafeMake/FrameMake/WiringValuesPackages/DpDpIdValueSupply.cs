/*
 * Supplies, for the DpDpId algorithm, the integer read from the CrcCorrection optional parameter
 * through the base class's GetValueFromOptionalParameter. CrcCorrectionValueSupply reads the same
 * parameter as its own DpDpId input.
 */
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    internal class DpDpIdValueSupply : FromSingleCallBase, IValueSelection
    {
        public DpDpIdValueSupply(IPlainTree plainTree)
            : base(plainTree)
        {
        }

        private int DpDpID
        {
            get
            {
                var parameter = OptionalParameterType.CrcCorrection;
                return (int)this.GetValueFromOptionalParameter(parameter);
            }
        }

        protected override long GetValue()
        {
            // The parameter is read again on every call and returned widened to long, without
            // further change.
            return DpDpID;
        }

        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.DpDpId; }
        }
    }
}
