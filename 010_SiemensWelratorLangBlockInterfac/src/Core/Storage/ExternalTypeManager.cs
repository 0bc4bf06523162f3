using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CompilerError = Siemens.Welrator.Lang.BlockInterface.Definitions.Feedback;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Provides a base from which other classes that represent a cache for
    /// external references can derive.
    /// </summary>
    internal abstract class ExternalTypeManager : IExternalTypeManager
    {
        /// <summary>
        /// Creates a new external type reference object for a external type.
        /// </summary>
        /// <param name="externalType">The dependend object (type)</param>
        /// <param name="libRef">Specifies optionally the library type part that was used to retrieve the type</param>
        /// <returns>An external type reference object</returns>
        public abstract IExternalType GetExternalTypeRef(ICoreObject externalType, LibBlockRef libRef = null);

        /// <summary>
        /// Creates a new external type reference object for a external type.
        /// </summary>
        /// <param name="externalType">The dependend object (type)</param>
        /// <returns>An external type reference object</returns>
        protected abstract IExternalType CreateTypeRef(ICoreObject externalType);

        /// <summary>
        /// Adaption to subpart index handling (union sp indices for container / enum members)
        /// </summary>
        /// <param name="line">Line that has been deleted from this part</param>
        /// <param name="subPartIndex">The sup part index</param>
        public abstract void SetSubPartIndex(IXmlPartLine line, int subPartIndex);

        /// <summary>
        /// Returns the sub part for the given external type reference.
        /// </summary>
        /// <param name="et">External type references that represents the main dependend object</param>
        /// <param name="setMemberContext">Indicates whether the sub part member context should be 'reinitialized' - this is not required for retrieval calls (e.g. in the exporter)</param>
        /// <returns>The sub part of the dependend object</returns>
        public abstract IXmlPartRoot GetSubPart(IExternalType et, bool setMemberContext);

        /// <summary>
        /// Updates the time stamps of all lines for the specified part.
        /// </summary>
        /// <param name="updateKind"></param>
        public abstract void UpdateTimestamps(UpdateKind updateKind);

        /// <summary>
        /// Returns the external type reference for the specified external object.
        /// </summary>
        /// <param name="externalType">The dependend object (type)</param>
        /// <returns>The external type reference, or null if none exists</returns>
        protected abstract IExternalType GetExternalType(ICoreObject externalType);

        /// <summary>
        /// Called when external types referring to the specified type have been merged.
        /// </summary>
        /// <param name="type">The dependend object (type)</param>
        /// <returns>True if another external type was found</returns>
        public abstract bool MergedExternalsDetected(ICoreObject type);

        /// <summary>
        /// Returns the root part in which this manager is contained.
        /// </summary>
        public IXmlPartRoot StorageRootPart { get; }

        protected IStorageManager StorageManager
        {
            get
            {
                return StorageRootPart.StorageManager;
            }
        }

        protected IDeclaration Declaration
        {
            get
            {
                return StorageRootPart.Declaration;
            }
        }

        /// <summary>
        /// Returns a modifiable list of external types.
        /// </summary>
        public IList<IExternalType> ExternalTypes { get; }

        public int ExternalTypeCount
        {
            get
            {
                return ExternalTypes.Count;
            }
        }

        public IDictionary<MemberID, Usage> Usages { get; }

        #region Protected Methods

        /// <summary>
        /// Protected constructor to be used by deriving classes
        /// </summary>
        /// <param name="rootPart"></param>
        /// <param name="externals"></param>
        /// <param name="allUsages"></param>
        protected ExternalTypeManager(IXmlPartRoot rootPart, IList<IExternalType> externals, IDictionary<MemberID, Usage> allUsages)
        {
            StorageRootPart = rootPart ?? throw new ArgumentNullException("rootPart");
            ExternalTypes = externals ?? throw new ArgumentNullException("externals");
            Usages = allUsages ?? throw new ArgumentNullException("allUsages");
        }

        /// <summary>
        /// Marks the storage root part as dirty.
        /// </summary>
        /// <param name="dirty">True to mark the part as dirty, false to mark the part as not dirty.</param>
        public void SetDirty(bool dirty = true)
        {
            StorageRootPart.SetDirty(dirty);
        }

        /// <summary>
        /// Uses an external type. It is added to the list if it doesn't exist there.
        /// The subpart index is updated.
        /// The usage is added.
        /// </summary>
        /// <param name="line">line with external type data</param>
        public void UseExternalType(IXmlPartLine line)
        {
            // The type data comes through the virtual accessor, so subclasses can supply backup
            // data instead.
            ITypeDataPrivate typeData = GetTypeData(line);
            ICoreObject externalCO = typeData.GetExternalType();
            IExternalType ext = GetExternalTypeRef(externalCO, typeData.LibBlockRef);
            if (ext == null)
            {
                // A version element is reserved before the list changes, but only when the section
                // of the line needs a new version.
                if (ModelHelper.NeedFreeVersionElement(line.Section))
                {
                    VersionElementWorkflowHandler.Instance.GetFreeVersionElement(StorageManager);
                }

                // An existing reference may be found without a block, but a new one cannot be
                // created without it.
                if (externalCO == null)
                {
                    throw new InvalidOperationException($"missing external block for {line.TypeData}");
                }

                ext = CreateTypeRef(externalCO);
                ExternalTypes.Add(ext);
            }
            // The line always points at the subpart index of the reference, whether that reference
            // is new or was already there.
            SetSubPartIndex(line, ext.SubPartIndex);
            AddUsage(ext, line);
            SetDirty(true);
            return;
        }

        /// <summary>
        /// Adapter method to delegate call for TypeData structure
        /// -- Instance data backup: line.TypeDataBackup avoid...
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        protected virtual ITypeDataPrivate GetTypeData(IXmlPartLine line)
        {
            return line.TypeData;
        }

        protected virtual void SetSubPartIndex(IXmlPartLine line, short subPartIndex)
        {
            line.RefId = subPartIndex;
        }

        /// <summary>
        /// Adds the memberId to the usage list of the given external type.
        /// </summary>
        /// <param name="et">The external type</param>
        /// <param name="line">The line to add as new usage</param>
        /// <returns></returns>
        public virtual Usage AddUsage(IExternalType et, IXmlPartLine line)
        {
            Usage usage = new Usage(et, line);
            // The usage is recorded three times: on the type, in the table keyed by member, and in
            // the cross references.
            et.Usages.Add(usage);
            AddUsage(usage);
            XRefUtilities.CreateXRefEntry(Declaration, usage);
            return usage;
        }

        /// <summary>
        /// Removes the member from the usage list of the corresponding external type.
        /// </summary>
        /// <param name="memberId"></param>
        public virtual Usage RemoveUsage(MemberID memberId)
        {
            // An empty member ID is treated as a missing argument.
            if (memberId.IsEmpty())
            {
                throw new ArgumentNullException(nameof(memberId));
            }

            if (!Usages.TryGetValue(memberId, out Usage usage))
            {
                throw new ArgumentException($"{Declaration}: no external type found for {memberId}", nameof(memberId));
            }
            // The cross reference is removed first, while the usage still holds its location.
            XRefUtilities.RemoveXRefEntry(Declaration, usage);
            Usages.Remove(memberId);
            if (ModelHelper.NeedFreeVersionElement(usage.Section))
            {
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(StorageManager);
            }
            IExternalType usedExternal = usage.ExternalType;
            // The last usage takes the whole external type with it, and the consistency checker is
            // refreshed after that.
            if (usedExternal.Usages.Count > 1) //other occurrences of type ?
            {
                usedExternal.Usages.Remove(usage); //only remove usage, keep declared type
                SetDirty(true);
            }
            else
            {
                RemoveExternalType(usedExternal);
            }
            return usage;
        }

        /// <summary>
        /// Allocates a free version element chunk if at least one of the external type usages need a version increment
        /// </summary>
        /// <param name="et"></param>
        protected void GetFreeVersionElement(IExternalType et)
        {
            // If no usage needs a new version, the storage manager is told it may skip the new
            // root version.
            if (et.Usages.Any(u => ModelHelper.NeedFreeVersionElement(u.Section)))
            {
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(StorageManager);
            }
            else
            {
                StorageManager.MaySkipNewRootVersion();
            }
        }

        /// <summary>
        /// Removes the external type from the cache and set the part dirty.
        /// </summary>
        /// <param name="et">The unused external type</param>
        protected virtual void RemoveExternalType(IExternalType et)
        {
            ExternalTypes.Remove(et);
            SetDirty(true);
            StorageManager.RefreshConsistencyChecker();
        }

        /// <summary>
        /// Updates the location of an external reference.
        /// </summary>
        /// <param name="line">the line with the reference</param>
        public void UpdateXRefLocation(IXmlPartLine line)
        {
            // Lines the user cannot see have no cross reference location to update.
            if (!line.IsUserVisible)
            {
                return;
            }
            Usage usage = GetUsage(line);
            // GetUsage throws when nothing is found, so this check never fails.
            if (usage != null)
            {
                usage.Name = line.Name;
                SetDirty(true);
            }
        }

        public void SetError(IExternalType externalType, string feedbackMessageId)
        {
            ICompileMessage error = null;
            if (feedbackMessageId != null)
            {
                // The name of the live block is used when it can be resolved; otherwise the name
                // that was stored.
                string name = externalType.Block?.GetName();
                if (name == null)
                {
                    name = externalType.Name;
                }
                error = CompilerErrorFactory.CreateTypeError(feedbackMessageId, name);
            }
            SetError(externalType, error);
        }

        /// <summary>
        /// Sets the error on the part.
        /// </summary>
        /// <param name="et">type reference that uses this external type</param>
        /// <param name="error">the error</param>
        /// <param name="hidden">The value for the hidden structure element.</param>
        /// <param name="sendTypeChanged">a type changed event is sent if true.</param>
        public bool SetError(IExternalType externalType, ICompileMessage error, bool hidden = false, bool sendTypeChanged = false)
        {
            IDeclaration decl = Declaration;
            bool errorSet = false;
            foreach (Usage list in externalType.Usages)
            {
                // With extension memory active, a cleared error does not touch members flagged to
                // show the library extension error.
                if (error == null && Utilities.IsExtensionMemoryActive(decl))
                {
                    ILine line = decl.LookupPath(list.MemberID);
                    if (line.Has(MemberFlags.DisplayLibExtensionError))
                    {
                        continue;
                    }
                }
                if (list.Section == Section.Code)
                {
                    // In code sections the extension memory error is replaced by the plainer out
                    // of date message.
                    if (error?.FeedbackMessageId == "MsgExtensionMemoryCannotUpdateMember")
                    {
                        CompilerMessage outOfDateError = new CompilerMessage("MsgTypeDependencyOutOfDate", externalType.Name) { Hidden = hidden };
                        decl.SetError(list.MemberID, MemberProperty.TypeFlags, outOfDateError);
                        continue;
                    }
                    //do not set type flags for normal usages in a unit
                    ISwUnit swUnit = Declaration.BlockLogicObject.UnitCodeElement?.Unit;
                    ISwUnit unit = externalType.Block.GetIECPLObject()?.UnitCodeElement?.Unit;
                    // A type from the same unit as this block is reachable, so a stale access
                    // error is cleared rather than set.
                    if (swUnit == unit)
                    {
                        if (error?.FeedbackMessageId == "MsgAccessInValid")
                        {
                            decl.SetError(list.MemberID, MemberProperty.TypeFlags, null);
                            continue;
                        }
                    }
                }
                // Errors that are specific to the member and were found elsewhere are never
                // overwritten by an error that comes from the type.
                ICompileMessage prevError = decl.GetError(list.MemberID, MemberProperty.TypeFlags);
                if (prevError != null)
                {
                    switch (prevError.FeedbackMessageId)
                    {
                        case "MsgTypeNameLength":
                        case "MsgTypeNotAllowed":
                        case "MsgOffsetOverflow":
                        case "MsgTypeDynamicDimensionNotAllowed":
                        case "MsgTypeDynamicDimensionNotAllowedOnTarget":
                        case "MsgTypeArrayOfMultiInstanceNotAllowed":
                        case "MsgTypeArrayOfMultiInstanceNotAllowedOnTarget":
                        case "MsgTypeRefToNotSupported":
                        case "MsgNoLibBlock":
                        case "MsgAtConstructSizeTooLarge":
                        case "MsgAtInvalidParameterPassing":
                        case "MsgTypeDepth":
                        {
                            continue;
                        }
                        case "MsgExtensionMemoryCannotUpdateMember":
                        {
                            // This is replaced only by the same message with other parameters, for
                            // example another member name.
                            if (error?.FeedbackMessageId == "MsgExtensionMemoryCannotUpdateMember" && !error.Parameters.Equals(prevError.Parameters))
                            {
                                decl.SetError(list.MemberID, MemberProperty.TypeFlags, error);
                            }
                            continue;
                        }
                        default:
                        {
                            break;
                        }
                    }
                }

                // An error tied to one member is cloned so that every usage gets its own instance.
                if (error != null && !error.MemberID.IsEmpty())
                {
                    error = error.Clone();
                }

                decl.SetError(list.MemberID, MemberProperty.TypeFlags, error);
                errorSet = true;

                // The change event is raised for each usage so that every dependent view refreshes
                // its type flags.
                if (sendTypeChanged)
                {
                    decl.EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(decl, list.MemberID, MemberProperty.TypeFlags));
                }
            }
            // This is false when every usage was skipped.
            return errorSet;
        }

        internal void ResetError(IExternalType et)
        {
            SetError(et, null);
        }

        /// <summary>
        /// Returns the external type that occupies the specified subpart index.
        /// </summary>
        /// <param name="subPartIndex">A subpart index</param>
        /// <returns>The external type, or null if no external type uses the specified subpart index</returns>
        public IExternalType GetExternalTypeRef(int subPartIndex)
        {
            foreach (IExternalType et in ExternalTypes)
            {
                if (et.SubPartIndex == subPartIndex)
                {
                    return et;
                }
            }
            return null;
        }

        public IExternalType GetExternalTypeRef(ILine line)
        {
            return GetExternalTypeRef(line.RefId);
        }

        protected void AddUsage(Usage usage)
        {
            // The indexer overwrites, so a repeated member ID replaces the earlier usage.
            Usages[usage.MemberID] = usage;
        }

        public Usage GetUsage(ILine line)
        {
            if (Usages.TryGetValue(line.MemberID, out var usage))
            {
                return usage;
            }
            throw new InvalidOperationException("Usage of " + line + " not found.");
        }

        public void OnLineIdChanged(IXmlPartLine line, uint newId)
        {
            // Equal IDs would remove the entry and add it back under the same key.
            if (line.Id == newId)
            {
                throw new ArgumentException("IDs must be different", nameof(newId));
            }
            Usage usage = GetUsage(line);
            if (usage == null)
            {
                return;
            }

            // The cross reference is keyed by the old ID, so it is removed before the ID changes
            // and created again afterwards.
            XRefUtilities.RemoveXRefEntry(Declaration, usage);
            Usages.Remove(usage.MemberID);
            usage.ChangeInternalId(newId);
            AddUsage(usage);
            XRefUtilities.CreateXRefEntry(Declaration, usage);
            SetDirty(true);
        }

        public CompilerMessage SetLibraryVersionConflictError(IExternalType et)
        {
            CompilerMessage error = BuildErrorForLibraryType(et, "MsgTypeDependencyNotSupportedOnTarget");
            SetError(et, error);
            return error;
        }

        public CompilerMessage BuildErrorForLibraryType(IExternalType et, string feedbackId)
        {
            // Multi FBs carry the library display version in the name, to tell the versions apart.
            string typeName = et.IsMultiFB
                                ? et.Name + " " + et.LibRef.DisplayVersion
                                : et.Name;

            var msg = new CompilerMessage(feedbackId, typeName);
            return msg;
        }

        /// <summary>
        /// Notification method for call forwarding purpose to avoid external type casts or friend classes etc. in storage managers [XRef]
        /// - This will forward to the storage root part hosting the corresponding manager in the variables storage
        /// </summary>
        /// <param name="externalType"></param>
        public ICoreObject OnNameChanged(ICoreObject externalType)
        {
            // The rename runs in one declaration transaction, so the name updates and the
            // timestamps are applied together.
            using (Declaration.Transaction())
            {
                IExternalType et = GetExternalType(externalType);
                if (et == null)
                {
                    return null;
                }
                var updatedInterfaceInfo = AdaptToChangedBlockNameInternal(et);
                UpdateKind updateKind = updatedInterfaceInfo.Item1;
                ICoreObject updatedBlock = updatedInterfaceInfo.Item2;
                // Timestamps are updated only for the areas that the rename touched.
                UpdateTimestamps(updateKind);
                return updatedBlock;
            }
        }

        public UpdateKind AdaptToChangedBlockName(IExternalType et, bool checkingOnly = false)
        {
            (UpdateKind updateKind, ICoreObject updatedBlock) = AdaptToChangedBlockNameInternal(et, checkingOnly);
            return updateKind;
        }

        #endregion Protected Methods

        #region External Update logic

        protected virtual (UpdateKind, ICoreObject) AdaptToChangedBlockNameInternal(IExternalType et, bool checkingOnly = false)
        {
            // Library references and invalid objects that are not type references are skipped;
            // both are checked before et.Block is read further down.
            if ((et.LibRef != null)
                || (!et.Block.IsValidObject() && !et.Block.IsTRef))
            {
                // no changes for libraries (because only accessible blocks are in use).
                return (UpdateKind.None, null);
            }

            INamespaceInfo info = (INamespaceInfo)Utilities.GetDeclaration(et.Block);
            IWritableNamespaceInfo local = (IWritableNamespaceInfo)et;
            bool namespaceChanged = HasNamespaceChanged(et);

            string newName = et.Block.GetName();
            // A null name means the block cannot be resolved; only a real change in name or
            // namespace goes on.
            if (newName == null || (!HasNameChanged(et) && !namespaceChanged))
            {
                return (UpdateKind.None, null);
            }

            // In checking-only mode nothing is written; the result only reports which areas would
            // change.
            if (!checkingOnly)
            {
                et.Name = newName;
                local.HasNamespace = (info != null) && info.HasNamespace;
                SetDirty(true);
            }
            IDeclaration decl = Declaration;
            UpdateKind updateKind = UpdateKind.None;
            foreach (Usage usage in et.Usages)
            {
                ILine externalUsageLine = decl.LookupPath(usage.MemberID);

                if (!checkingOnly)
                {
                    ExternalsManagerUtilities.UpdateLineTypeName(et, (IXmlPartLine)externalUsageLine, et.Name, namespaceChanged);
                }

                // Usages in code sections affect the unit, while all other usages affect the
                // interface; both flags may be combined.
                updateKind |= (externalUsageLine.Section == Section.Code) ? UpdateKind.Unit : UpdateKind.Interface;
            }

            // The base implementation never returns an updated block.
            return (updateKind, null);
        }

        protected bool MergedExternalsDetected(IExternalType et, ICoreObject external)
        {
            // The type is marked out of date before the names are adapted, so that usages show the
            // merge until they are recompiled.
            SetError(et, nameof(CompilerError.MsgTypeDependencyOutOfDate));

            UpdateKind updateKind = AdaptToChangedBlockName(et);
            bool otherFound = false;
            foreach (IExternalType et2 in ExternalTypes)
            {
                // Only the first other reference to the same block is adapted as well.
                if (et != et2 && et2.Block == external)
                {
                    updateKind |= AdaptToChangedBlockName(et2);
                    otherFound = true;
                    break;
                }
            }

            UpdateTimestamps(updateKind);
            return otherFound;
        }

        public IEnumerable<LibBlockRef> GetExternalLibBlockRefs(bool isIdb)
        {
            foreach (IExternalType externalType in ExternalTypes)
            {
                if (externalType.LibRef == null)
                {
                    continue;
                }
                if (isIdb)
                {
                    // for IDBs any usage section other than an output DB is hiced.
                    //  e.g. constant inputs can't be updated, also temps
                    // at leas one usage must be visible
                    if (!externalType.Usages.Any(u => !Utilities.HideSectionInIDB(u.Section)))
                    {
                        continue;
                    }
                }
                yield return new LibBlockRef(externalType.LibRef, externalType.PartTypeId);
            }
        }

        /// <summary>
        /// Called when the consistency state of a external type has changed.
        /// Updates the type errors.
        /// </summary>
        /// <param name="et"></param>
        /// <param name="isUpToDate">True, if the type is up to date.</param>
        /// <param name="alreadyKnownMessage"></param>
        public void OnExternalConsistencyChanged(IExternalType et, bool isUpToDate, CompilerMessage alreadyKnownMessage = null)
        {
            if (BlockInterfaceContext.IsUndoActive)
            {
                // Undo replays stored state, so error flags are left untouched while an undo is
                // running.
                return;
            }
            // Nothing to flag when there are no usages; Usages[0] below needs at least one entry.
            if ((et == null) || (et.Usages.Count == 0))
            {
                return;
            }

            IDeclaration decl = Declaration;
            // Only the first usage's error is read as the type's current error, on the rule that
            // SetError writes all usages of one external type alike.
            ICompileMessage prevError = decl.GetError(et.Usages[0].MemberID, MemberProperty.TypeFlags);
            // An up to date type with no error on record needs no work at all.
            if (isUpToDate && (prevError == null))
            {
                return;
            }

            ICompileMessage newError = null;
            // A block that is no longer a valid object has been deleted; this takes precedence
            // over the out of date and not compiled checks.
            bool noLongerExists = !et.Block.IsValidObject();
            // Instance DBs keep their namespace flag; other declarations drop it, because a
            // deleted block no longer has a namespace to compare against.
            if (noLongerExists && !decl.IsInstanceDB)
            {
                UpdateExternalTypeNamespaceInfo(et, decl);
            }

            // An error that the caller already knows is used in place of the generic "no longer
            // exists" message.
            if (noLongerExists && alreadyKnownMessage == null)
            {
                newError = CompilerErrorFactory.CreateTypeError("MsgTypeDependencyNoLongerExists", et.Name);
            }
            else if (!isUpToDate)
            {
                if (prevError != null)
                {
                    // Recursion and unsupported reference errors come from the usage site and must
                    // stay visible, so nothing is changed here.
                    if (prevError.FeedbackMessageId == "MsgTypeRecursion"
                        || prevError.FeedbackMessageId == "MsgTypeRefToNotSupported")
                    {
                        // do not override these errors
                        return;
                    }
                }
                IDeclaration externalDecl = et.Block == null ? null : Utilities.GetDeclaration(et.Block);
                // A compiled external without offsets gets the missing offsets error, ahead of the
                // version check.
                if ((externalDecl != null) && !externalDecl.HasOffsets && externalDecl.Has(InterfaceState.Compiled))
                {
                    newError = CompilerErrorFactory.CreateOffsetsMissingError(externalDecl);
                }
                else if (!ExternalsManagerUtilities.IsCurrentVersion(et.SubPart))
                {
                    newError = alreadyKnownMessage ?? CompilerErrorFactory.CreateTypeError("MsgTypeDependencyOutOfDate", et.Name);
                }
                else
                {
                    newError = alreadyKnownMessage ?? CompilerErrorFactory.CreateNotCompiledError(externalDecl);
                }
            }
            else if (KeepCurrentFeedbackMessage(et, prevError))
            {
                return;
            }

            // error cleanup if external type is up to date
            if (newError == null)
            {
                IDeclaration externalDecl = et.Block == null ? null : Utilities.GetDeclaration(et.Block);
                if (Utilities.CheckHasValueErrors(externalDecl))
                {
                    newError = alreadyKnownMessage ?? CompilerErrorFactory.CreateNotCompiledError(et);
                }
            }

            // Writing an identical error again would raise change events and mark parts dirty for
            // nothing.
            if (IsSameMessage(prevError, newError))
            {
                return;
            }

            bool sendTypeChanged = SendTypeChangedForError(prevError, newError);
            bool errorWasSet = SetError(et, newError, sendTypeChanged: sendTypeChanged);

            // Writes to the object frame happen only when the declaration allows them; otherwise
            // only the in-memory errors change.
            if (decl.CanWriteToObjectFrame)
            {
                // we never need a new version or free version because this could be an blocked dependency
                StorageManager.FlushDirtyXmlParts();

                //If declaration changed, build body needs to run
                //Force a rebuild -> Timestamps for part where pou - at least the TimestampInterfaceModified -- are set to unknown
                if (IsUnitMessageId(prevError?.FeedbackMessageId) || IsUnitMessageId(newError?.FeedbackMessageId))
                {
                    decl.BlockLogicObject.BuildInfo.SetMakeBody(false);
                    if (errorWasSet && !decl.IsInstanceDB)
                    {
                        // modified also u_dbs and or timers might contain code
                        IIECPLTimeStamps times = StorageManager.BlockTimestamps; // timestamps are evailable in own part if locked
                        // Setting the interface timestamp to default(DateTime) makes it unknown,
                        // which forces a rebuild of the dependants.
                        times.Set(TimestampType.TimestampInterfaceModified, default(DateTime));
                        IXmlPartRoot root = StorageManager.Root;
                        // The root version data is updated only when the root part belongs to the
                        // same target as this declaration.
                        if (root.PartCoreObject.GetTarget() == decl.Target)
                        {
                            root.VersionData.InterfaceModified = times.InterfaceModified;
                        }
                    }
                }
            }
        }

        private void UpdateExternalTypeNamespaceInfo(IExternalType et, IDeclaration decl)
        {
            IWritableNamespaceInfo local = (IWritableNamespaceInfo)et;
            if (!local.HasNamespace)
            {
                return;
            }
            if (decl.CanWriteToObjectFrame)
            {
                GetFreeVersionElement(et);
                decl.RootPart.SetDirty();
            }
            // The flag is cleared even when it cannot be written to the object frame, so the
            // in-memory state still matches the deleted block.
            local.HasNamespace = false;
        }

        private bool SendTypeChangedForError(ICompileMessage curError, ICompileMessage newError)
        {
            // Unit access errors always raise a change event when they go away or are replaced.
            bool sendTypeChanged = IsUnitMessageId(curError?.FeedbackMessageId);
            // Otherwise events are sent only while a view is attached: when an error is cleared,
            // or for version, out of date and unit errors.
            if (!sendTypeChanged && StorageManager.ViewContext != null)
            {
                if (newError == null)
                {
                    sendTypeChanged = true;
                }
                else
                {
                    string msgId = newError.FeedbackMessageId;
                    sendTypeChanged = msgId == "MsgTypeDependencyNotSupportedOnTarget"
                                          || msgId == "MsgTypeDependencyOutOfDate"
                                          || IsUnitMessageId(msgId);
                }
            }

            return sendTypeChanged;
        }

        private bool KeepCurrentFeedbackMessage(IExternalType et, ICompileMessage curError)
        {
            IIECPLObject iecplLocation;

            switch (curError.FeedbackMessageId)
            {
                case nameof(CompilerError.MsgMissingOffsets):
                case nameof(CompilerError.MsgMustBeCompiled):
                case nameof(CompilerError.MsgUdtMustBeCompiled):
                case nameof(CompilerError.MsgUdtMissingOffsets):
                    // A missing offsets or not compiled error is replaced only for an outer
                    // structure whose external block is still not compiled.
                    bool outerStruct = et.SubPart.TypeFlags.Has(TypeFlags.OuterStructure)
                        && (et.SubPart.PartCoreObject == et.Block.GetRootPart());
                    if (!outerStruct || Utilities.GetDeclaration(et.Block).Has(InterfaceState.Compiled))
                    {
                        // internal managed will not be recompiled -> keep MsgUdtMissingOffsets for optimized UDTs also
                        return true;
                    }
                    break;

                // do not replace by a new (global) error
                case nameof(CompilerError.MsgTypeNameLength):
                case nameof(CompilerError.MsgTypeContainerEmpty):
                case nameof(CompilerError.MsgSizeOfTypeTooLarge):
                case nameof(CompilerError.MsgExtensionMemoryConstUpdatedWhileLocked):
                case nameof(CompilerError.MsgNoParameters):
                case nameof(CompilerError.MsgMultiInstanceIsOptimized):
                case nameof(CompilerError.MsgNoLibBlock):
                case nameof(CompilerError.MsgTypeDimensionLowerBoundTooLow):
                case nameof(CompilerError.MsgTypeDimensionConstInvalidType):
                case nameof(CompilerError.MsgTypeDimensionUpperBoundTooHigh):
                case nameof(CompilerError.MsgTypeDimensionUpperBoundLower):
                case nameof(CompilerError.MsgTypeDimensionInvalidConstant):
                case nameof(CompilerError.MsgTypeDimensionConstNotFound):
                case nameof(CompilerError.MsgTooManyArrayElements):
                case nameof(CompilerError.MsgAtInvalidParameterPassing):
                    return true;

                case nameof(CompilerError.MsgTypeNumberConflict):
                    iecplLocation = et.Block.GetIECPLObject();
                    // A number conflict is kept only when the external block has the same number
                    // as this block.
                    return (iecplLocation?.Number == Declaration.BlockLogicObject.Number); // don't replace error set by usage site
            }

            // Any usage line with invalid type data keeps the current error.
            foreach (Usage externalTypeUsage in et.Usages)
            {
                ILine line = Declaration.LookupPath(externalTypeUsage.MemberID);
                if (line != null && !line.TypeData.IsValid)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSameMessage(ICompileMessage firstMessage, ICompileMessage secondMessage)
        {
            // A null on either side never counts as the same message, so going from an error to
            // none is always applied.
            if (firstMessage == null || secondMessage == null)
            {
                return false;
            }
            if (firstMessage.FeedbackMessageId != secondMessage.FeedbackMessageId)
            {
                return false;
            }
            return MemberIdUtilities.ArrayEquals(firstMessage.Parameters, secondMessage.Parameters);
        }

        private static bool IsUnitMessageId(string msgId)
        {
            return msgId == "MsgAccessInValid" ||
                   msgId == "MsgMissingUnitReference" ||
                   msgId == "MsgAccessNotAllowed";
        }

        public bool TryMergeExternalTypes(IExternalType origEt, IDeclaration externalDecl)
        {
            string foundOrigin = externalDecl.CoreObject.Id.ToString();
            if (origEt.LibRef == null)
            {
                // A non-library type with no origin, or with the origin it already has, has
                // nothing to merge with.
                if (origEt.Origin.IsEmpty() || (origEt.Origin == foundOrigin))
                {
                    return false;
                }
            }

            foreach (IExternalType otherExternalType in ExternalTypes)
            {
                if (origEt == otherExternalType)
                    continue;

                // Non-library types match by origin id; library types match by library reference.
                bool remoteFoundType = (origEt.LibRef == null)
                                         ? otherExternalType.Origin == foundOrigin
                                         : otherExternalType.LibRef == externalDecl.RootPart.LibRef;
                if (remoteFoundType)
                {
                    otherExternalType.Block = externalDecl.CoreObject;
                    MergeExternalTypes(origEt, otherExternalType);
                    // Merging stops after the first match, and origEt is then removed.
                    return true; // merging only for first found other type
                }
            }
            return false;
        }

        protected void MergeExternalTypes(IExternalType origEt, IExternalType otherEt)
        {
            if (origEt == otherEt)
            {
                return;
            }

            IDeclaration decl = Declaration;

            IMemberStructuralView view = CreateMemberView(decl);
            foreach (Usage usage in origEt.Usages)
            {
                // Usages in no-copy sections go at the end of the list; all others go at the
                // front, so Usages[0] is the leading usage that OnExternalConsistencyChanged
                // reads.
                if (usage.Section.InsideNoCopySection())
                {
                    otherEt.Usages.Add(usage);
                }
                else
                {
                    otherEt.Usages.Insert(0, usage);
                }
                // The usage is moved to the target type before the line is rebound, so that the
                // lookups below see the new owner.
                usage.ExternalType = otherEt;

                IXmlPartLine line = (IXmlPartLine)decl.LookupPath(usage.MemberID);
                line.MergeExternalType(otherEt.SubPartIndex, otherEt.Block);

                IMemberPrivate member = (IMemberPrivate)view.Find(line.MemberID) ?? throw new InvalidOperationException("member not found");

                // Internal IDs are reassigned because the type of the line has changed; the member
                // has to be looked up first through the view, which includes hidden external
                // signatures.
                line.ContainingPart.ChangeInternalID(line, true);
                line.ChangeInternalID(member);
                ChangedEventArgsEx args = new ChangedEventArgsEx(decl, line.MemberID, MemberProperty.TypeFlags);
                decl.EventBroker.RaiseChangedEvent(args);

                ((IDeclarationBuilder)decl).UpdateTimeStamps(DeclarationChanges.Type, line.Section, null, true);
            }

            // origEt is removed only after all of its usages have moved, so it ends up with none.
            RemoveExternalType(origEt);
        }

        private IMemberStructuralView CreateMemberView(IDeclaration declaration)
        {
            IMemberStructuralView view = (IMemberStructuralView)declaration.GetService(typeof(IMemberStructuralView));
            view.ViewElements = ViewElements.VarView | ViewElements.HiddenExternalSignature;
            return view;
        }
        #endregion

        // A conditional method can't implement an interface member: the interface's calls go through this one,
        // and they too reach RefreshXRef only when LANG_DEBUG is defined.
        void IExternalTypeManager.RefreshXRef(int pos, ICoreObject oldDepLibElement, ICoreObject newDepLibElement) => RefreshXRef(pos, oldDepLibElement, newDepLibElement);

        /// <summary>
        /// Calls to this method are compiled only when LANG_DEBUG is defined.
        /// </summary>
        [Conditional("LANG_DEBUG")]
        public void RefreshXRef(int pos, ICoreObject oldDepLibElement, ICoreObject newDepLibElement)
        {
            IExternalType oldEt = GetExternalTypeRef(pos);
            if (oldEt == null)
            {
                throw new ArgumentException($"{Declaration}: no external reference found at {pos}", nameof(pos));
            }
            oldEt.Block = newDepLibElement;

            foreach (Usage usage in oldEt.Usages)
            {
                XRefUtilities.RefreshXRefEntry(Declaration, usage, oldDepLibElement);
            }
        }

        protected bool HasNameChanged(IExternalType externalType)
        {
            return (externalType.Name != externalType.Block.GetName());
        }

        protected bool HasNamespaceChanged(IExternalType externalType)
        {
            INamespaceInfo external = (INamespaceInfo)externalType;
            INamespaceInfo managed = Utilities.GetDeclaration(externalType.Block) as INamespaceInfo;
            if (managed != null)
            {
                // When the external declaration implements no namespace info, any stored namespace
                // counts as a change.
                return !(external.HasNamespace == managed.HasNamespace);
            }
            return external.HasNamespace;
        }
    }
}
