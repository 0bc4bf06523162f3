/*
 * Supplies, for the Laddr algorithm, the integer read from the Laddr optional parameter through
 * the base class's GetValueFromOptionalParameter.
 */
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    internal class LaddrValueSupply : FromSingleCallBase, IValueSelection
    {
        public LaddrValueSupply(IPlainTree plainTree)
            : base(plainTree)
        {
        }

        /// <summary>
        /// Protected so that ComplementaryLaddrValueSupply can look up the hardware identifier
        /// associated with the same address. Each access reads the parameter anew.
        /// </summary>
        protected int Laddr
        {
            get
            {
                var parameter = OptionalParameterType.Laddr;
                return (int)this.GetValueFromOptionalParameter(parameter);
            }
        }

        /// <summary>
        /// ComplementaryLaddrValueSupply overrides this to return the associated hardware
        /// identifier instead of the address.
        /// </summary>
        protected override long GetValue()
        {
            return Laddr;
        }

        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.Laddr; }
        }
    }
}
