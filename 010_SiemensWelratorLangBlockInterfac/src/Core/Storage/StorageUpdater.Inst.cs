/*
 * Brings an IDB's storage in line with its source declaration. UpdateIDB ensures the source has
 * offsets, locks the source root, places it in slot 0 of the IDB's real root, and compares the
 * replaced element's root data with the source to decide what changed. When no element was
 * replaced, every change flag stays true. It then moves the snapshot, releases the old element,
 * copies the interface context through CopyContextToIDB and resets cached data. Depending on the
 * flags, it bumps the member-deleted counter, signals an external type update, revalidates values
 * and refreshes timestamps.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal class StorageUpdater : IStorageUpdater
    {
        /// <summary>
        /// Both collaborators are supplied through the constructor and are never null afterwards.
        /// </summary>
        private ISnapshotDataUpdater @m_SnapshotDataUpdater;
        private IVersionElementWorkflowHandler @m_VersionElementWorkflowHandler;

        #region static

        /// <summary>
        /// Each access builds a new updater with default collaborators.
        /// </summary>
        internal static IStorageUpdater Instance { get { return new StorageUpdater(new SnapshotDataUpdater(), new VersionElementWorkflowHandler()); } }

        #endregion

        #region public constructors

        public StorageUpdater(ISnapshotDataUpdater snapshotDataUpdater, IVersionElementWorkflowHandler versionElementWorkflowHandler)
        {
            m_SnapshotDataUpdater = snapshotDataUpdater ?? throw (new ArgumentNullException("snapshotDataUpdater"));
            m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw (new ArgumentNullException("versionElementWorkflowHandler"));
        }

        #endregion

        #region implemented interfaces

        #region IStorageUpdater members
        public void UpdateIDB(IStorageManager storageManager, IDeclaration sourceDecl, bool updateSAO)
        {
            IDeclaration targetDecl = storageManager.Declaration;

            //if this is the DB creation and the source does not have offsets we need to recalculate the offsets before copying
            if (!targetDecl.IsConsistentCompile && sourceDecl.HasOffsets == false && !sourceDecl.IsKnowHowProtected)
            { sourceDecl.Update(MemberProperty.AssignOffsets, false); }

            // Dirty XML parts are flushed before the root part is swapped, and again after values
            // are revalidated.
            storageManager.FlushDirtyXmlParts();

            // Starts from the source's own bit-offset flag; the replaced element's state can only
            // turn it on.
            bool isInterfaceModified = ((IDeclarationBuilder)sourceDecl).Has(InterfaceState.IsBitOffsetsModified);

            // These default to true so that a first copy, with no previous element, counts as
            // changed in every respect.
            bool isMemberDeletedModified = (true);
            bool isStructureModified = true;
            bool isInterfaceModifiedIDB = true;

            ICoreObject sourceRoot = sourceDecl.RootPart.PartCoreObject;
            ICoreObject decl = sourceDecl.CoreObject;

            // The source root is locked before it becomes part of the IDB; the element it replaces
            // is released below, once its snapshot has moved.
            m_VersionElementWorkflowHandler.LockVersionElement(sourceRoot, decl, false);

            ICoreObject realRoot = storageManager.RealRootObject;
            // SetPartAt hands back the element that held slot 0, which is checked for null below.
            ICoreObject oldVersionElement = realRoot.SetPartAt(0, sourceRoot, true);

            if (oldVersionElement != null)
            {
                IInterfaceVersionData idbRootData = oldVersionElement.GetRootData();
                IInterfaceVersionData sourceRootData = sourceRoot.GetRootData();

                isInterfaceModifiedIDB = idbRootData.InterfaceModified != sourceRootData.InterfaceModified;
                isStructureModified = (idbRootData.StructureModified != sourceRootData.StructureModified);

                if (!isInterfaceModified)
                {
                    isInterfaceModified = idbRootData.State.Has(InterfaceState.IsBitOffsetsModified);
                }

                isMemberDeletedModified = (idbRootData.MemberDeletedChangeCounter != sourceRootData.MemberDeletedChangeCounter);

                // The snapshot is moved off the old element before that element is released.
                m_SnapshotDataUpdater.UpdateSnapshotData(targetDecl, decl, oldVersionElement, sourceRoot);

                m_VersionElementWorkflowHandler.ReleaseVersionElement(oldVersionElement);
            }
            else { isInterfaceModified = true; }

            // The returned flag, whether the context changed, is not used here.
            CopyContextToIDB(storageManager, sourceRoot, realRoot, true);


            //reset all cached data of idb
            storageManager.ResetRoot(false);

            //update symbolic and mixed access block
            if (updateSAO)
            {
                SwitchStandardOptimizedHelper.UpdateIDB(storageManager, sourceDecl.SymbolicAccessOnly);
            }

            if (isMemberDeletedModified)
            {
                IInterfaceVersionData idbRootData = realRoot.GetRootData();
                // The ushort cast wraps, so a counter at 65535 becomes 0.
                ushort updatedChangeCounter = (ushort)(idbRootData.MemberDeletedChangeCounter + 1);
                idbRootData.MemberDeletedChangeCounter = updatedChangeCounter;
            }

            if (isStructureModified)
            {
                AddOnDataSupport.OnExternalTypeUpdated(storageManager, null);
            }
            // Values are revalidated only outside a consistent compile, and only when bit offsets
            // changed or there was no previous element.
            if ((isInterfaceModified) && (!targetDecl.IsConsistentCompile))
            {
                storageManager.ValuePartManager.ValidateValues(null, true, true);
                storageManager.FlushDirtyXmlParts();
            }

            XmlPartUtility.CopyTimeStamps(sourceDecl.CoreObject, targetDecl, false);
            storageManager.UpdateTimeStamps(Timestamps.Interface);
            if (isInterfaceModifiedIDB)
            {
                // Only user data type blocks also get a DataSource timestamp, and only when
                // InterfaceModified differed or no element was replaced.
                if (targetDecl.BlockTypeFamily == BlockTypeFamily.UserDataTypeBlock)
                { storageManager.UpdateTimeStamps(Timestamps.DataSource); }
            }
        }
        /// <summary>
        /// Returns true when the context stored on valuesRoot had to be changed.
        /// </summary>
        public bool CopyContextToIDB(IStorageManager manager, ICoreObject sourceRoot, ICoreObject valuesRoot, bool refreshDecl = false)
        {
            IDeclaration targetDecl = manager.Declaration;
            InterfaceContext useContext = sourceRoot.GetRootData().Context;

            // Example: an OB source whose target has only symbolic access gains
            // IsKnowhowProtected. A failsafe source context loses IsFailsafe when the target
            // object is not failsafe.
            if (useContext.IsBlockType(InterfaceContext.BL_OB) && targetDecl.BlockLogicObject.OnlySymbolicAccess)
            {
                useContext |= InterfaceContext.IsKnowhowProtected;
            }
            if (useContext.Has(InterfaceContext.IsFailsafe) && !targetDecl.CoreObject.IsFailsafeObject())
            {
                useContext &= ~InterfaceContext.IsFailsafe;
            }


            IInterfaceVersionData valuesRootData = valuesRoot.GetRootData();

            bool result = valuesRootData.Context != useContext;

            if (result)
            { 
                valuesRootData.Context = useContext; 
            }

            // Flags are reset and, if requested, cached flags refreshed before InitFromContext,
            // which runs even when the context was unchanged.
            targetDecl.Reset(InterfaceState.KnowHowModified | InterfaceState.ExternallyUsedTypeUpdated);

            if (refreshDecl) { targetDecl.RefreshCachedFlags(); }

            targetDecl.InitFromContext(useContext, true);
            return result;
        }
        #endregion
        #endregion
    }
}
