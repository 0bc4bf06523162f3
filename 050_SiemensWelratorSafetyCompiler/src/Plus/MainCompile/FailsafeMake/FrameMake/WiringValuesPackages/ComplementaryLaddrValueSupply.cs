/*
 * Reads the same Laddr optional parameter as its base class but, for the ComplementaryLaddr
 * algorithm, supplies a different value. Instead of the address itself it returns the hardware
 * identifier that the plain tree's cover cache associates with that address.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    internal class ComplementaryLaddrValueSupply : LaddrValueSupply
    {
        public ComplementaryLaddrValueSupply(IPlainTree plainTree)
            : base(plainTree)
        {
        }

        protected override long GetValue()
        {
            return PlainTree.CoverCache.GetAssociatedHwIdentifier(Laddr);
        }

        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.ComplementaryLaddr; }
        }
    }
}
