using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.FLDiagram.Interfaces;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A block as seen by code generation, linked to child and parent evtalinbles.
    /// </summary>
    internal interface IBlockEvtalinble : IHasInstance
    {
        IEnumerable<IBlockEvtalinble> BlockEvtalinbles { get; }
        IEnumerable<IBlockEvtalinble> ParentEvtalinbles { get; }
        IInstructionBlock CodeBlock { get; }
        /// <summary>
        /// Whether an InstructionBlock has been assigned or not.
        /// Relevant for CompileUnits.
        /// </summary>
        bool HasCodeBlock { get; }
        bool HasDataBlock { get; }
        /// <summary>
        /// Whether the data of this block is initialized or not.
        /// </summary>
        bool IsCoded { get; }
        /// <summary>
        /// Read Callable only when HasCallable is true.
        /// </summary>
        bool HasCallable { get; }
        ICallable Callable { get; }
        /// <summary>
        /// The first parent calleable in the calling hierarchie. If this does not have a calleable a corresponding parentEvtalinble will return the rootParentCallable
        /// </summary>
        ICallable RootParentCallable { get; }
        IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers { get; }
        IDataMembersToEdit DataMembersEdit { get; }
        /// <summary>
        /// Read ValueDatabase only when HasValueDatabase is true.
        /// </summary>
        bool HasValueDatabase { get; }
        IValueDatabase ValueDatabase { get; }
        IProtectionElementContainer ProtectionElementContainer { get; }
    }
}
