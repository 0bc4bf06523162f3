using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Undo;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Contract;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Language.Entity;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.EventHandling;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Storage side of a declaration: block identity, PLC environment, XML parts, transactions,
    /// offsets and errors.
    /// </summary>
    internal interface IDeclarationStorage : ILineContainer
    {
        #region Properties

        Automation.Basics.IWorkingContext WorkingContext { get; }
        /// <summary>
        /// Returns the dlc locator
        /// </summary>
        Lang.Toolbox.DlcLocater DlcLocater { get; }

        /// <summary>
        /// Id of block
        /// </summary>
        ICoreObject CoreObject { get; }

        VELVOTROInfo PLC { get; }

        /// <summary>
        /// Root TD object which contains all session informations, references to other TDs, declaration object and much more meta information about this block interface.
        /// </summary>
        ICoreObject Target { get; }

        /// <summary>
        /// Returns the type of the block
        /// </summary>
        BlockClass BlockType { get; }

        /// <summary>
        /// Returns the type of the block
        /// </summary>
        DatablockType DatablockType { get; }

        /// <summary>
        /// Returns the compiler wrapper of this block.
        /// </summary>
        IIECPLObject BlockLogicObject { get; }

        /// <summary>
        /// Returns the block logic timestamps object of this block.
        /// </summary>
        IIECPLTimeStamps BlockTimestamps { get; }

        /// <summary>
        /// Returns <tt>true</tt> if the application somehow marked this block as
        /// inoperable/not-working. Thus this method returns <tt>false</tt> as if
        /// we just created the block.
        /// <b>Reference Data Blocks:</b> Currently reference data blocks can't be offline or online.
        /// </summary>
        bool IsScopeOffline { get; }

        bool IsFailsafe { get; }

        bool SymbolicAccessOnly { get; }

        /// <summary>
        /// Re-reads the symbolic access setting; by default the type data is updated too, pass
        /// false to skip that.
        /// </summary>
        bool RefreshSymbolicAccessOnly(bool updateTypeData = true);

        PlcFamily PlcFamily { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool IsClassicPLC { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool IsPlusPLC { get; }

        BlockTypeFamily BlockTypeFamily { get; }

        /// <summary>
        /// Raw counterpart of BlockTypeFamily, kept apart from the family value the declaration
        /// uses.
        /// </summary>
        BlockTypeFamily BlockTypeFamilyRaw { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool IsSharedDB { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool IsInstanceDB { get; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool IsDB { get; }

        /// <summary>
        /// Returns <c>true</c> if this declaration is used for compiling a library block or an iDB 
        /// that is instance of such a library block. Additional recognized library blocks are the templates 
        /// for array DBs, classic strings and HMI_IOlink blocks.
        /// </summary>
        /// <returns><c>true</c> if this is compiled for a library block</returns>
        bool IsLibraryBlockOrIDB { get; }

        bool IsClassBlock { get; }

        bool HasLibraryElementEnvironment { get; }

        IStorageManager StorageManager { get; }

        bool IsStorageActive { get; }

        /// <summary>
        /// A ushort, so the version wraps at 65535 and comparisons should test for inequality, not
        /// order.
        /// </summary>
        ushort StructureChangeVersion { get; }

        IXmlPartRoot RootPart { get; }

        /// <summary>
        /// By default resets the compile state and sends events; pass false for either to suppress
        /// it.
        /// </summary>
        void InvalidateOffsets(bool resetCompileState = true, bool sendEvents = true);

        /// <summary>
        /// By default features and eventing are reset as well when the declaration is unloaded.
        /// </summary>
        void UnloadDeclaration(bool resetFeatures = true, bool resetEventing = true);

        /* events should not be used, because events are unnoticed by GUI-development and often are treaded as an replacement for function calls */
        /// <summary>
        /// Opens a new transaction with a complex undo decidion.
        /// </summary>
        IDisposable Transaction(MemberProperty property, Section section, ILine line = null);

        /// <summary>
        /// Starts a new transaction without and undo element because it's not recognized
        /// by the UI.
        /// </summary>
        IDisposable Transaction();

        /// <summary>
        /// True while changes are being grouped, which callers can use to defer per-change work.
        /// </summary>
        bool BulkModus { get; }

        /// <summary>
        /// Not supported in TIA.
        /// </summary>
        IDisposable UnlockReadonly();

        bool IsUnlockReadOnly { get; }

        /// <summary>
        /// Writes pending changes of dirty XML parts to storage.
        /// </summary>
        void FlushDirtyXmlParts();

        IIdentManagerWrapper RegisterIdentManager();

        #endregion Properties

        #region XML Part Handling

        /// <summary>
        /// Check this before writing parts back to the object frame.
        /// </summary>
        bool CanWriteToObjectFrame { get; }

        void UpdateStructureChangeVersion();

        /// <summary>
        /// Applies the undo changes; deletedParts lists the object ids of parts removed by the
        /// step.
        /// </summary>
        void ExecuteUndo(IBlockUndoChanges changes, IList<ObjectId> deletedParts);

        MemberContext GetChildMemberContext();

        #endregion

        #region Member Handling

        /// <summary>
        /// Handles the Values of a member.
        /// </summary>
        IValuePartManager ValueAccess { get; }

        CommentPartManager CommentManager { get; }

        UDAPartManager UDAManager { get; }

        #endregion

        #region Offset Handling

        bool HasOffsets { get; }

        bool HasOffsetStorage { get; }

        void RefreshOffsetsFlag();
        /// <summary>
        /// Offset storage validity and offset validity are set separately, so one can be valid
        /// while the other is not.
        /// </summary>
        void SetOffsetStorageValid();
        void SetOffsetsValid();

        #endregion

        /// <summary>
        /// Cached flags depend on block and PLC data; call this after those change.
        /// </summary>
        void RefreshCachedFlags();

        void RefreshBlockTypeFamily();

        #region Error handling

        IErrorStore ErrorStore { get; }

        bool HasErrorStore { get; }

        /// <summary>
        /// Stores one error per member and property pair.
        /// </summary>
        void SetError(MemberID memberID, MemberProperty propertyName, ICompileMessage error);

        ICompileMessageCollection GetErrors(MemberProperty properties);

        ICompileMessage GetError(MemberID memberID, MemberProperty property);

        /// <summary>
        /// Dispose the returned object to finish the refresh; by default old errors are reset and
        /// the work runs in a transaction.
        /// </summary>
        IDisposable PrepareRefreshErrors(MemberProperty toCheck, bool resetErrors = true, bool withTransaction = true);

        #endregion
        IEventProducer EventBroker { get; }
        IEventBrokerClient EventBrokerClient { get; }

        /// <summary>
        /// Returned from a method, so callers should not assume the same instance on every call.
        /// </summary>
        IExtensionManager GetExtensionManager();

        IMDDCache GetMDD();
        /// <summary>
        /// Releases the event broker; EventBroker and EventBrokerClient should not be used
        /// afterwards.
        /// </summary>
        void ReleaseEventBroker();

        IDeclarationServiceProvider ServiceProvider { get; }
        /// <summary>
        /// Counterpart of InitFromContext for a shadow context.
        /// </summary>
        void InitFromShadowContext(InterfaceContext context);
    }
}
