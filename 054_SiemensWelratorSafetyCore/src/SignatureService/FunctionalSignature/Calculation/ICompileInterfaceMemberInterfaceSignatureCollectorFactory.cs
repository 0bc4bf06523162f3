/*
 * Returns the signature collector for one compile interface member, bound to the block calculator
 * that asked for it.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface ICompileInterfaceMemberInterfaceSignatureCollectorFactory
    {

        IDataMemberInterfaceSignatureCollector GetCompileInterfaceMemberInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockCalculator, ICompileInterfaceMember compileInterfaceMember);
    }
}
