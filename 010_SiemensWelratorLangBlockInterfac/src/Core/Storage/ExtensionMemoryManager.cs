using System;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Keeps a block's reserve-memory settings in step with its stored interface data and drives
    /// relink, offset resets and UI refresh when activation or sizes change.
    /// </summary>
    internal sealed class ExtensionMemoryManager : IExtensionMemory
    {                   
        private readonly IStorageManager m_StorageManager;

        /// <summary>
        /// The last activation state.
        /// </summary>
        private bool m_LastState;

        /// <summary>
        /// The extension memory data.
        /// </summary>
        private ExtensionMemoryData m_ExtMemData;

        /// <summary>
        /// Gets the ext mem data.
        /// </summary>
        /// <value>The ext mem data.</value>
        private ExtensionMemoryData ExtMemData
        {
            get
            {
                // Loads lazily from the stored root data, or creates fresh defaults when none is
                // stored; stays null when the declaration does not support extension memory.
                return m_ExtMemData ??
                    (m_ExtMemData = m_StorageManager.Root.Data.ExtensionMemory ?? ExtensionMemoryData.Create(Declaration));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has activated children.
        /// </summary>
        /// <value><c>true</c> if this instance has activated children; otherwise, <c>false</c>.</value>
        public bool HasActivatedChild
        {
            get
            {
                return ExternalsManagerUtilities.IsExtMemActivated(m_StorageManager.ExternalTypeInstanceManager);
            }
        }

        /// <summary>
        /// Forces the data to be loaded from storage next time the ExtensionMemory is accessed.
        /// </summary>
        public void ResetDataCache()
        {
            m_ExtMemData = null;
        }

        /// <summary>
        /// Gets the declaration.
        /// </summary>
        /// <value>The declaration.</value>
        private IDeclaration Declaration
        {
            [DebuggerStepThrough]
            get { return m_StorageManager.Declaration; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionMemoryManager"/> class.
        /// </summary>
        /// <param name="storageManager">The storage manager.</param>
        /// <exception cref="System.ArgumentException">The given block interface was not initialized correctly or does not support extension memory</exception>
        public ExtensionMemoryManager(IStorageManager storageManager)
        {
            m_StorageManager = storageManager;
            // ExtMemData is null only when the block lacks extension memory support, so the object
            // is never built in that state.
            if (ExtMemData == null)
            {
                throw new ArgumentException("The given block interface was not initialized correctly or does not support extension memory");
            }
            // m_LastState holds the activation last persisted, so OnChangedByUndo can tell whether
            // undo flipped it.
            m_LastState = ExtMemData.IsActivated;
        }

        /// <summary>
        /// Gets a value indicating whether extension memory handling is intended to be read only (e.g. by UI)
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        public bool ReadOnly
        {
            get
            {
                var decl = Declaration;
                // While the reserve is active its sizes cannot change, so the settings become
                // read-only as well.
                return IsActivated 
                    || decl.IsInstanceDB 
                    || !decl.SymbolicAccessOnly                     
                    || !decl.IsScopeOffline
                    || decl.IsKnowHowProtected
                    || decl.BlockLogicObject.IsLockedInstanceOfLibraryUserType
                    || decl.IsReadOnly
                    || Utilities.IsOpenModeReadOnly(decl);
            }
        }

        /// <summary>
        /// Gets or sets the volatile size.
        /// </summary>
        /// <value>The volatile size.</value>
        public int VolatileSize
        {
            get {                
                return ExtMemData == null ? 0 : ExtMemData.VolatileSize;
            }
            set
            {
                var extData = ExtMemData;
                // Writes are ignored silently when read-only or unchanged, so no store or
                // timestamp update happens for a no-op.
                if (!ReadOnly && extData.VolatileSize != value)
                {
                    extData.VolatileSize = value;
                    Store();
                }
            }
        }
        
        /// <summary>
        /// Gets the available volatile size.
        /// </summary>
        /// <value>The available volatile size.</value>
        public int AvailableVolatileSize
        {
            get 
            {
                if (ExtMemData == null)
                {
                    return 0;
                }
                var extData = ExtMemData;
                return extData.VolatileSize - extData.UsedVolatileSize;
            }
        }

        /// <summary>
        /// Gets or sets the retain enabled.
        /// </summary>
        /// <value>The retain enabled.</value>
        public bool RetainEnabled
        {
            get { return ExtMemData != null && ExtMemData.RetainEnabled; }
            set
            {
                var extData = ExtMemData;
                if (!ReadOnly && extData.RetainEnabled != value)
                {
                    extData.RetainEnabled = value;
                    // Turning retain off also clears its size, so a later re-enable starts from
                    // zero rather than from a stale value.
                    if (!value)
                    {
                        extData.RetainSize = 0;
                    }
                    Store();
                }                
            }
        }

        /// <summary>
        /// Gets or sets the size of the retain.
        /// </summary>
        /// <value>The size of the retain.</value>
        public int RetainSize
        {
            get
            {
                return ExtMemData == null ? 0 : ExtMemData.RetainSize;
            }
            set
            {
                var extData = ExtMemData;
                // The retain size can only change while retain is enabled; otherwise the call does
                // nothing.
                if (!ReadOnly && extData.RetainEnabled && extData.RetainSize != value)
                {
                    extData.RetainSize = value;
                    Store();
                }                
            }
        }
       
        /// <summary>
        /// Gets the available retain size.
        /// </summary>
        /// <value>The available retain size.</value>
        public int AvailableRetainSize
        {
            get
            {
                if (ExtMemData == null)
                {
                    return 0;
                }
                var extData = ExtMemData;
                // Can go negative once used retain exceeds the configured size, for example 10
                // configured and 12 used gives -2.
                return extData.RetainSize - extData.UsedRetainSize;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is activated.
        /// </summary>
        /// <value><c>true</c> if this instance is activated; otherwise, <c>false</c>.</value>
        public bool IsActivated
        {
            get
            {
                return ExtMemData != null && ExtMemData.IsActivated;
            }
            set
            {
                var extData = ExtMemData;
                // A setter that sees the same value returns early, so no store, version update or
                // UI event fires.
                if (extData.IsActivated == value)
                {
                    return;
                }
                
                var activateRelink = false;

                if (value)
                {
                    // The flag is set before the calculator runs, since activation determines how
                    // offsets are laid out.
                    extData.IsActivated = true;
                    var calculator = OffsetCalculatorFactory.Instance.CreateExtensionMemoryCalculator(Declaration);
                    OffsetRealmSizes calculatedSize = calculator.ActivateExtensionMemory();
                    // The block's size at activation becomes the baseline, and later use is
                    // measured as growth beyond it.
                    extData.InitialBlockSize = calculatedSize;
                    extData.Recompile = false;
                    LockLocalConstants();
                }
                else
                {
                    // This must be read before IsActivated is cleared, while the used sizes still
                    // reflect the active layout; any overuse forces a relink.
                    activateRelink = VolatileSize > AvailableVolatileSize || (RetainEnabled && RetainSize > AvailableRetainSize);
                    extData.IsActivated = false;
                    // Compound assignment is used so the line flags are always reset, even when a
                    // relink is already required.
                    activateRelink |= ResetFlagsAtLines();
                    if (activateRelink)
                    {
                        // when we reset the offsets recalculation is requested
                        OffsetCalculatorFactory.Instance.ResetBaseOffsets(Declaration, resetModeOnly: true);
                        // we need to update the time stamps to recalculate offsets
                        m_StorageManager.BlockTimestamps.Set(Timestamps.InterfaceHierarchyBuilt, default(DateTime));
                    }
                    // Clears the baseline and the cached used sizes, so nothing measured against
                    // the old activation remains.
                    extData.InitialBlockSize = new OffsetRealmSizes();
                    ResetSpecialErrors();
                }

                // we need to store it in all cases for persisting IsActivated and InitialBlockSize
                Store(activateRelink);
                // we need to trigger and update of the version to have a wellformed IFR
                // even the HasStructuralChange flag is not set in UpdateTimestamp because of simulation of PA Devices
                var decl = Declaration;
                // The structure version is bumped here because the timestamp update in Store may
                // not mark a structural change.
                decl.UpdateStructureChangeVersion();
                decl.EventBroker.RaiseChangedEvent(MemberID.Root, MemberProperty.Undefined, EventCause.RefreshUI);
            }
        }

        /// <summary>
        /// Resets the flags at all lines in current view that require automatic extension memory support 
        /// </summary>
        private bool ResetFlagsAtLines()
        {
            bool relinkRequired = false;
            // Inputs and outputs are switched off below, so the system constants shown there keep
            // their flags.
            var memberView = Declaration.CreateStructuralView(ViewElements.Full & ~ViewElements.AllLayouts);
            // Manageable System Constants must not be resetted because the must not be linked, but we want to see them (STEP7 behavior)
            memberView.SwitchViewElements(ViewElements.Inputs | ViewElements.Outputs, false);
            foreach (Member member in memberView.RecursiveAll())
            {
                var line = member.GetLine();
                if (line.Has(MemberFlags.ExtensionMemoryRequired))
                {
                    line.SetFlag(MemberFlags.ExtensionMemoryRequired, false);
                    relinkRequired = true;
                }
                else if (line.Has(MemberFlags.StructuralConstantRequired))
                {
                    line.SetFlag(MemberFlags.StructuralConstantRequired, false);
                    // Update constant due to reset of flags above, which would otherwise prevent the update.
                    // On disable only update the constant to get access at the member from the structural constant manager.
                    // Don't handle it like a real constant because in the end it's still a system constant.
                    line.OnStructuralConstantChange(member, false);
                }                
            }
            // Returns true only when some line needed extension memory, which means offsets must
            // be relinked.
            return relinkRequired;
        }

        /// <summary>
        /// Resets invalid specialerrors, which were caused by a previous activation 
        /// </summary>
        private void ResetSpecialErrors()
        {
            if (!Declaration.Has(InterfaceState.HasErrors))
            {
                return;
            }
            bool refreshConsistency = false;
            var messages = Declaration.GetErrors(MemberProperty.Type);
            foreach(var message in messages)
            {
                // Only errors with this message id are cleared; other DataType errors are left in
                // place.
                if (message.FeedbackMessageId == "MsgExtensionMemoryCannotUpdateMember")
                {
                    Declaration.SetError(message.MemberID, MemberProperty.Type, null);
                    refreshConsistency = true;
                }
            }
            if (refreshConsistency)
            {
                m_StorageManager.RefreshConsistencyChecker();
            }
        }

        /// <summary>
        /// Unlock constant declarations, if extension memory gets activated.
        /// </summary>
        /// <param name="skipAlreadyLockedConstants">If true, skip constants which are already locked</param>
        public void LockLocalConstants(bool skipAlreadyLockedConstants = false)
        {
            // Despite the summary, this sets the flag on constants not used in a locked area and
            // clears it on those that are.
            var localConstants = skipAlreadyLockedConstants
                ? EnumerateLocalConstants(line => line.Has(MemberFlags.ExtensionMemoryRequired))
                : EnumerateLocalConstants();
            // Nothing is done when there are no constants, which also avoids querying the constant
            // manager.
            if (!localConstants.Any())
            {
                return;
            }
            var usedInLockedArea =
                Declaration.StorageManager.StructuralConstantManager.GetConstantsWithUsagesInLockedArea();
            foreach (XmlPartLine constant in localConstants)
            {
                constant.SetFlag(MemberFlags.ExtensionMemoryRequired, !usedInLockedArea.Contains(constant.Name));
            }
        }

        /// <summary>
        /// Enumerates local constant lines
        /// </summary>
        /// <returns>Enumeration of constant lines</returns>
        private IEnumerable<ILine> EnumerateLocalConstants(Func<ILine, bool> filter = null)
        {
            // The lookup returns null when the block has no Constant section, which yields an
            // empty sequence.
            var consts = Declaration.Lines["Constant"];
            if (consts == null)
            {
                yield break;
            }
            foreach (var constant in consts.Lines)
            {
                if (filter == null || filter(constant))
                {
                    yield return constant;
                }
            }
        }

        /// <summary>
        /// Forces the sizes to be calculated and the UsedVolatileSize and UsedRetainSize-properties to be updated.
        /// </summary>
        public void RefreshUsedSizes()
        {
            ExtMemData.RefreshUsedSizes();
        }

        /// <summary>
        /// Stores the ext mem data in the root IFR representation and marks IFR as dirty.
        /// </summary>
        private void Store(bool updateOffsets = true)
        {
            // Updates the last persisted state so undo detection compares against what was
            // actually stored.
            m_LastState = ExtMemData.IsActivated;
            using (Declaration.Transaction())
            {                
                m_StorageManager.Root.SetDirty();
                // A structural change triggers offset recalculation; a symbol-only change does
                // not.
                Declaration.UpdateTimeStamps((updateOffsets ? DeclarationChanges.ChangedStructureInterface : DeclarationChanges.ChangedSymbols), Section.LocalConstants);
            }
            if (updateOffsets)
            {
                m_StorageManager.Root.ResetOffsets(resetModeOnly: true);
            }
        }

        /// <summary>
        /// After undo the storage may hold a different state, so the cache is dropped and a relink
        /// is requested only if the activation flipped.
        /// </summary>
        internal void OnChangedByUndo()
        {
            ResetDataCache();
            var curState = ExtMemData;
            var restoredState = curState != null && curState.IsActivated;
            var requiresRelink = m_LastState != restoredState;
            m_LastState = restoredState;
            ReloadFromStorage(requiresRelink);
        }

        internal void Reset(bool setDefaultVolatileSize)
        {
            var extData = ExtMemData;
            if (extData == null)
            {
                return;
            }
            // Records whether the reserve was active, because IsActivated = false below changes
            // the data before Reset runs.
            var refresh = extData.IsActivated;
            IsActivated = false;
            extData.Reset(setDefaultVolatileSize);
            Store();
            // because we disable it before reset and we did store the current state (LastState)
            // now we need to store again and to relaod data to assure correct state, otherwise OnChangedByUndo does not work correct
            if (refresh) // Store() is called in IsActivated = false where we need to update LastState IsActivated. Store is called in Reset also.
            {
                ReloadFromStorage(true);
            }            
        }

        /// <summary>
        /// With done=false an active reserve is deactivated and marked for recompile; with
        /// done=true that mark reactivates it afterwards.
        /// </summary>
        internal void Recompile(bool done = false)
        {
            var extData = ExtMemData;
            if (extData == null)
            {
                return;
            }
            if (done)
            {
                if (extData.Recompile)
                {
                    IsActivated = true;
                }
                return;
            }
            if (!extData.IsActivated) // we cannot compile without activated ext mem
            {
                return;
            }
            extData.Recompile = true;
            this.IsActivated = false;
        }

        /// <summary>
        /// reloads always the complete storage from xml representation.
        /// MUST ONLY BE CALLED FROM STORAGE MANAGER! if you need to refresh the data call UnlinkTillRoot in RootXmlPart!
        /// </summary>
        /// <param name="sendRefreshUIEvent">Raise a UI refresh event after the reload.</param>
        /// <param name="fromDisk">Read the root's stored copy again first; else the root data in memory is taken.</param>
        internal void ReloadFromStorage(bool sendRefreshUIEvent = false, bool fromDisk = false)
        {
            var decl = Declaration;
            if (fromDisk)
            {
                m_StorageManager.Root.Load(true);
            }
            ResetDataCache();
            // Any block other than an instance DB must have reserve data unless validation is
            // turned off globally.
            if (ExtMemData == null)
            {
                if (!decl.IsInstanceDB && !GlobalContext.DisableBlockInterfaceContextValidation)
                {
                    throw new BlockInterfaceException(decl + ": cannot provide new ExtensionMemoryData");
                }
                // Instance DBs may not have ExtensionMemoryData, but all the functions here also work without it.
                m_ExtMemData = ExtensionMemoryData.Create(decl);
            }
            if (sendRefreshUIEvent)
            {
                decl.EventBroker.RaiseChangedEvent(MemberID.Root, MemberProperty.Undefined, EventCause.RefreshUI);
            }
        }       
    }
}
