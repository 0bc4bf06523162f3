using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Build.DOLInternal.MultiInstance;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.PlcLanguages.ArrayDb;
using Siemens.Welrator.PlcLanguages.Runtime;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Language.Entity;

#nullable enable

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Central contract for one block interface declaration, combining storage, line container,
    /// builder and service lookup in one object.
    /// </summary>
    internal interface IDeclaration : IDeclarationStorage, ILineContainer, IDeclarationBuilder, IServiceProvider, INamespaceInfo
    {
        IBlockInterfaceFeatures Features { get; }

        #region Properties

        Endian Endian { get; }

        bool HasValidEnvironment { get; }

        bool IsKnowHowProtected { get; }

        bool IsReleasedType { get; }

        bool HasGlobalRemanence { get; }

        ICoreObject SourceBlockOfIDB { get; }

        /// <summary>
        /// A method rather than a property so callers can scope caching of its answer through
        /// CacheOnlyStoreInLoadMemoryState.
        /// </summary>
        bool OnlyStoreInLoadMemory();

        bool IsReadOnly { get; }

        bool IsFreezedInterface { get; }

        bool IsFixedMemoryLayout { get; }

        #endregion Properties

        #region Properties and Objects that depend on the current state

		/// <summary>
		/// Display string providers are requested per strategy, so callers holding one for a
		/// different strategy must ask again rather than reuse it.
		/// </summary>
		IExternalTypeDisplayStringProvider GetExternalTypeDisplayStringProvider(DisplayStringStrategies displayStringStrategy);

        IConstantDisplayStringProvider GetConstantDisplayStringProvider(DisplayStringStrategies displayStringStrategy);
        /// <summary>
        /// Returns the blocks DOL display string provider for the giving <paramref name="displayStringStrategy"/>
        /// </summary>
        /// <param name="displayStringStrategy">The display string strategy.</param>
        /// <returns>The <see cref="Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider.IDisplayStringProvider"/> instance</returns>
        /// <remarks>
        /// <see cref="Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider.DisplayStringProvider.GetDisplayStringProvider{TDependableObjectId, TContextObjectId}"/> > providers
        /// depend on the number of <see cref="IBlockInterfaceFeatures"/> that the block has.
        /// When the number of these features and, therefore, the structure of the typeData changes, clients must ensure
        /// to get a new <see cref="Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider.IDisplayStringProvider"/>. 
        /// </remarks>
        IDisplayStringProvider GetDisplayStringProvider(DisplayStringStrategies displayStringStrategy);
        #endregion

        /// <summary>
        /// Provides the data of the interface for use in the symbolic access DOL context.
        /// </summary>
        ISymbolDataProviderPrivate SymbolDataProvider { get; }
        /// <summary>
        /// Separate from SymbolDataProvider; this member carries the event broadcast side of the
        /// symbolic declaration data.
        /// </summary>
        IDeclarationDataProviderEventBroadcast SymbolDeclarationProvider { get; }

        #region State Related Methods

        /// <summary>
        /// Current make mode of instance
        /// </summary>
        MakeMode MakeMode { get; set; }

        /// <summary>
        /// Tells if declaration has specific make mode
        /// </summary>
        bool Has(MakeMode flags);

        /// <summary>
        /// Returns <tt>true</tt> if block is consistent compiled to
        /// current PLC endianess, <tt>false</tt> otherwise
        /// </summary>
        bool IsConsistentCompile { get; }

        /// <summary>
        /// Returns a bool, so callers can tell whether applying the operand updates changed
        /// anything.
        /// </summary>
        bool AdaptIdents(IList<OperandUpdateInfo> operandUpdateInfos);

        #endregion

        /// <summary>
        /// Recomputes the given member properties and returns the collected compile messages;
        /// rebuild defaults to false.
        /// </summary>
        Siemens.Welrator.PlcLanguages.Public.BlockInterface.ICompileMessageCollection Update(
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty whatToUpdate, bool rebuild = false);


        /// <summary>
        /// Both flags are required here, so every caller decides explicitly whether to rebuild and
        /// whether stored errors are cleared first.
        /// </summary>
        ICompileMessageCollection ValidateTypes(bool rebuild, bool resetErrors);

        /// <summary>
        /// Adapts the header of an ArrayDB according to the values in the view
        /// </summary>
        void UpdateArrayDbHeader(IMemberView view);

        /// <summary>
        /// Resolves a member id to its line within this declaration.
        /// </summary>
        ILine LookupPath(MemberID id);

        /// <summary>
        /// Called to add an undo manager to the root part in case undo is needed.
        /// </summary>
        void LoadUndoManager();

        /// <summary>
        /// Goes through the storage manager and generates internal ids for entries with problems.
        /// </summary>
        /// <remarks>If optimized/known how protected blocks are copied with the 1200 plc family as optimized/known how protected
        /// then generate internal ids. While the IDE should not allow copying/pasting of these blocks as optimized/known how protected with
        /// <see cref="PlcFamily.Plc1200"/>, this method is a <b>safety net</b> in case there are some internal id conflicts.
        /// </remarks>
        /// <returns>Returns the cloned root part.</returns>
        IXmlPartRoot AdaptPlcFamilyAfterCopy();

        /// <summary>
        /// updateExternals defaults to false, so external errors are only refreshed when a caller
        /// asks for it.
        /// </summary>
        bool UpdateErrorStore(bool updateExternals = false);

        /// <summary>
        /// Verifies that all types with a name for it's type part also have a block type id.
        /// </summary>
        void VerifyIDBRootPart();

        /// <summary>
        /// Compile state is writable from outside; keep it consistent with the flags handled
        /// through Has, Set and Reset on InterfaceState.
        /// </summary>
        InterfaceState CompileState
        {
            get;
            set;
        }

        /// <summary>
        /// Iterates over all types to reset the calculated offsets. This can be required if the platform family was set to 1200/1500
        /// or from Standard to Optimized.
        /// </summary>
        void ResetOffsetState();

        /// <summary>
        /// Invalidates the offsets of the block (and flags the extension memory to be recalculated), as the block
        /// interface's own reset does.
        /// </summary>
        void ResetOffsets();


        /// <summary>
        /// Resolves this declaration from the given parts. If a security key is required then
        /// it should have been filled in before. Root is always required.
        /// forUpdate false (a new declaration, no earlier state) leaves the PLC flavour of library elements
        /// unevaluated, as setupPlcForLibElements false does.
        /// </summary>
        ICoreObject InitFromRootPart(ICoreObject root, bool setupPlcForLibElements = true, bool forUpdate = true);

        /// <summary>
        /// Inits the declaration from the given declaration context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="setupPlcForLibElements">if set to <c>true</c> then the <c>Plc</c> is also setup for library elements</param>
        /// <remarks>
        /// Precondition: The context provides a valid environment.
        /// </remarks>
        /// <remarks>Currently consuming interfaces requires a running <see cref="Siemens.Welrator.Lang.BlockInterface.IDeclaration"/> instance or
        /// an instance implementing <see cref="Siemens.Welrator.Lang.BlockInterface.IDeclaration"/> which in part requires the use of
        /// this method.</remarks>
        void InitFromContext(InterfaceContext context, bool setupPlcForLibElements = true);

        /// <summary>
        /// Indicates whether the <see cref="MakeMode.Regenerate"/> flag is set.
        /// </summary>
        /// <returns>Returns <c>true</c> if the declaration is generated in
        /// <see cref="MakeMode.Regenerate"/> mode, otherwise <c>false</c>.
        /// </returns>
        bool IsClassicRegenerate();

        /// <summary>
        /// The default view includes constants, values, types, UDAs, IBF and Plus elements; pass a
        /// narrower set to build a smaller view.
        /// </summary>
        IMemberStructuralView CreateStructuralView(ViewElements elements = (ViewElements.Const | ViewElements.Value | ViewElements.Types | ViewElements.UDA | ViewElements.IBF | ViewElements.Plus));

        /// <summary>
        /// Dispose the returned object to end the scope in which the load memory state is cached.
        /// </summary>
        IDisposable CacheOnlyStoreInLoadMemoryState();

        /// <summary>
        /// Each call hands out a uid for a new entry in this declaration.
        /// </summary>
        int AcquireNextFreeUid();
    }

    /// <summary>
    /// State flag and timestamp operations used while building or changing a declaration.
    /// </summary>
    internal interface IDeclarationBuilder
    {
        bool Has(InterfaceState flags);
        /// <summary>
        /// Set with set false clears the flags, the same outcome Reset gives.
        /// </summary>
        void Set(InterfaceState flags, bool set = true);
        void Reset(InterfaceState flags);

        /// <summary>
        /// Updates the timestamps. The timestamp on the block is always updated.
        /// </summary>
        /// <param name="change">The change type</param>
        /// <param name="section">The section to check for updating the timestamp of a child constraint</param>
        /// <param name="line">The line that might be a part of a child constraint</param>
        /// <param name="checkDirtyParts">if set to <c>true</c> then language parts xml is also dirty-checked</param>
        /// <param name="includeMakeLevel">false leaves the block's make level (make body/interface) as it is</param>
        /// <remarks>
        /// This method fills in code specific timestamps. If new ATA compile times are required then
        /// they should be moved from the savers in to this method. Since timestamps are important
        /// also for language specific and generic operations then then should be moved into higher level
        /// namespaces. In the short run this will cause duplicate timestamp updates, but we don't
        /// care about that so far.
        /// </remarks>
        void UpdateTimeStamps(DeclarationChanges change, Section section = Section.None, ILine? line = null, bool checkDirtyParts = true, bool includeMakeLevel = true);

        /// <summary>
        /// Updates <see cref="Timestamps"/>.
        /// </summary>
        void UpdateTimeStamps(Timestamps change);
    }
}
