/*
 * Resolves the coded variable name of an interface member and finds a named child of a compile
 * interface member.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IBisChildrenLookup
    {
        string GetCodedVariableName(IInterfaceMember dataMember);

        ICompileInterfaceMember GetChildByName(ICompileInterfaceMember parentMember, string childName);
    }
    
}
