/*
 * Lists what a build profile for a generic instruction exposes: outside parameters, an instruction
 * section, a representing intrinsic macro, and lookups between interface parameters and compile
 * interface members.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using CPI = Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    internal interface IGenericInstructionBuildProfile
    {
        IEnumerable<IInstructionParameter> GetOutsideParameter();

        IInstructionSection GetSection();

        /// <summary>
        /// Each Try method uses the out-parameter pattern, where the bool reports whether a match
        /// was found.
        /// </summary>
        bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out CPI.ICompileInterfaceMember dataMember);

        bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out CPI.ICompileInterfaceMember plainDataMember);

        bool TryGetMappedParameter(CPI.ICompileInterfaceMember dataMember, out IInterfaceParameter parameter);

        IFCompilerIntrinsicInstruction GetRepresentingMacro();

        bool IsCall { get; }
    }
}
