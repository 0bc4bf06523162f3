/*
 * Picks the name of the compiler to use for one instruction. GetTypeOfCompiler starts from the
 * standard IECPL name. It switches to the private system-internal compiler when the instruction's
 * block is a global data block, or context validation is globally disabled, and the library
 * element lists that compiler. Otherwise, when an instance is given, a fail-safe property of that
 * instance may change the name.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Utilities.ProductIdentification;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.InternalServices;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.Blocks.DOLExternal;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.TypeOfCompiler
{
    internal sealed class TypeOfCompilerProviderStandard : ITypeOfCompilerProvider
    {
        private readonly IWorkingContext m_WorkingContext;
        private const string s_FailSafePropertyCompilerSelector = "CompilerSelector";
        private const string s_PrivateInstructionCompilerName = "Siemens.Welrator.IECPL_SysInternal";
        /// <summary>
        /// Both arguments must be non-null or ArgumentNullException is thrown; the working context
        /// is what later supplies the classifier service.
        /// </summary>
        public TypeOfCompilerProviderStandard(ICompileUnit compileUnit, IWorkingContext workingContext)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            m_WorkingContext = workingContext;
        }
        public string GetTypeOfCompiler(IInstruction instruction, IIdent instance)
        {
            string description = "Siemens.Welrator.IECPL";
            IIECPLObject blockBL = instruction.IdentManager.ExternalContext.ContextBL;
            if ((blockBL.Kind == BlockKind.GlobalDataBlock) || GlobalContext.DisableBlockInterfaceContextValidation)
            {
                // The cast requires the instruction to also implement IInstructionInternal; any
                // other implementation throws InvalidCastException here.
                IInstructionInternal instructionInternal = (IInstructionInternal)instruction;
                var libraryElementServices = instructionInternal.LibraryElementServices.GetPrivateCompiler();
                if (libraryElementServices.Contains(s_PrivateInstructionCompilerName))
                {
                    // Returning here skips the fail-safe lookup, so the private compiler takes
                    // precedence over any CompilerSelector value on the instance.
                    return s_PrivateInstructionCompilerName;
                }
            }
            if(description != s_PrivateInstructionCompilerName && instance != null)
            {
                // With an instance, the CompilerSelector property is read through the classifier,
                // with the current name passed as the last argument and the result becoming the
                // answer; without an instance the standard name is returned unchanged.
                IClassifier classifier = m_WorkingContext.GetCommonService<IClassifier>();
                description = InternalUtilities.GetFSystemProperty<string>(classifier, instance, s_FailSafePropertyCompilerSelector, description);
            }
            return description;
        }
    }
}
