/*
 * Gives block selection strategies a shared failsafe library service. Each subclass decides
 * whether it handles an instruction (CanSelect) and which block it returns for it (Select). The
 * constructor rejects a null library with ArgumentNullException, so subclasses can use
 * m_FailsafeLibrary without checking it.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using ILibBlockSelectionStrategy = global::Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities.ILibBlockSelectionStrategy;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup
{
    internal abstract class BlockSelectionStrategyBase : ILibBlockSelectionStrategy
    {
        protected readonly IFailsafeLibraryService m_FailsafeLibrary;

        public abstract bool CanSelect(IInstruction instructionReference);
        public abstract IFBlock Select(TypeClass sourceType, TypeClass destinationType, IInstruction instructionReference, IFCpu fCpu);

        protected BlockSelectionStrategyBase(IFailsafeLibraryService failsafeLibraryService)
        {
            if (failsafeLibraryService == null)
            {
                throw new ArgumentNullException("failsafeLibraryService");
            }
            m_FailsafeLibrary = failsafeLibraryService;
        }
    }
}
