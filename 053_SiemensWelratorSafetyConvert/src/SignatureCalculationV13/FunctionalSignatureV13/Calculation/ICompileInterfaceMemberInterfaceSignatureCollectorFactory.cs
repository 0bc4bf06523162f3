/*
 * Factory contract producing a data-member interface-signature collector for one compile-interface
 * member, with the internal block interface signature calculator passed in as context.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface ICompileInterfaceMemberInterfaceSignatureCollectorFactory
    {
        IDataMemberInterfaceSignatureCollector GetCompileInterfaceMemberInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockCalculator, ICompileInterfaceMember compileInterfaceMember);
    }
}
