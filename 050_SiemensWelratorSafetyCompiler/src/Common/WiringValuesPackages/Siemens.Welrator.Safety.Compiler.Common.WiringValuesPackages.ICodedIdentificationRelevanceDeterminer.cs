/*
 * Decides as a bool whether a compile interface member is relevant.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal interface ICodedIdentificationRelevanceDeterminer
    {
        bool IsRelevant(ICompileInterfaceMember fDataMember);
    }
}
