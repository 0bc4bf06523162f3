/*
 * Bundles the identity, shared usage store, library services, template parameter info, PLC info
 * and callbacks needed to build an instruction usage and its parts. Setters are internal, so only
 * this assembly can fill it.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System;

    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal sealed class InstructionUsageInitContainer : IInstructionUsageInitContainer
    {
        public int NetId { get; internal set; }

        public int UId { get; internal set; }

        public IInstructionUsages InstructionUsages { get; internal set; }

        public ILibraryElementServicesPrivate LibraryElementServices { get; internal set; }

        public TemplateParameter[] TemplateParameterInfo { get; internal set; }

        public PlcLanguages.BlockLogic.VELVOTROInfo PLC { get; internal set; }

        /// <summary>
        /// Runs before operations that copy blocks or write implementation details.
        /// </summary>
        public Action CheckForReadOnlyMode { get; internal set; }

        /// <summary>
        /// Each invocation opens a scope that the caller disposes, grouping several updates.
        /// </summary>
        public Func<IDisposable> Transaction { get; internal set; }
    }
}
