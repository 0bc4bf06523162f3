/*
 * Filters the online objects chosen for an upload, removing those that need not be uploaded
 * because they match their offline counterparts. RemoveEqualObject decides per object: tag tables
 * and document handles are dropped when their compare state is Same, but only during a complete or
 * unit upload, while other blocks (except FDB and SDB) are checked only for the remaining upload
 * actions. For such a block, the offline counterpart comes from the online service, or from a
 * name, type and number match when the online target is not connected. The counterpart's software
 * brackets are then resolved, adding linked online objects to the shared ObjectsToLoad list and
 * deleting brackets when the object will be uploaded.
 */
namespace Siemens.Welrator.Lang.Load.DOL
{
    using System;
    using System.Collections.Generic;
    using Automation.DomainModel;
    using Automation.ObjectFrame;
    using BlockLogic.DOL.Online.Plus.Download;
    using BlockLogic.DOL.Online.Plus.Upload;
    using Model.Blocks;
    using Model.Online.Documents;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.Online;
    using PlcLanguages.SoftwareBracket;
    using PlcLanguages.Utilities;
    using PlcLanguages.Utilities.Toolbox;
    using PlcLanguages.Utilities.Toolbox.Extensions;
    using Types.DOLExternal.TypeSystem;
    using Toolbox = PlcLanguages.Utilities.Toolbox.CoreExtensions;

    /// <summary>
    /// Provides functions to manage selections by previous uploads.
    /// </summary>
    internal class PlusCheckBeforeUploadObjectFilter : IPlusCheckBeforeUploadObjectFilter
    {
        /// <summary>
        /// Supplies the IECPL facade, the core extension facade, the online and offline targets of
        /// the load connection, and the shared ObjectsToLoad list.
        /// </summary>
        private readonly IPlusLoadContext m_PlusLoadContext;
        private readonly ISplOnlineService m_SplOnlineService;

        /// <summary>
        /// Initiializes a new instance of the PlusCheckBeforeUploadObjectFilter class.
        /// </summary>
        /// <param name="plusLoadContext">Load context object which different load functionalities can use.</param>
        public PlusCheckBeforeUploadObjectFilter(IPlusLoadContext plusLoadContext, ISplOnlineService splOnlineService)
        {
            m_PlusLoadContext = plusLoadContext ?? throw new ArgumentNullException("plusLoadContext");
            m_SplOnlineService = splOnlineService ?? throw new ArgumentNullException("splOnlineService");
        }

        /// <summary>
        /// Changes collectionToFilter in place, removing onlineEsObject when it need not be
        /// uploaded; a null object leaves the list untouched.
        /// </summary>
        public void RemoveEqualObject(
            PlusBlockConsistencyService.UploadActionEnum uploadAction,
            ICoreObject onlineEsObject,
            IList<ICoreObject> collectionToFilter)
        {
            if (onlineEsObject == null)
            {
                return;
            }

            // True for every upload action except SwComplete and Unit.
            bool isNoCompleteOrUnitUpload =
                uploadAction != PlusBlockConsistencyService.UploadActionEnum.SwComplete &&
                uploadAction != PlusBlockConsistencyService.UploadActionEnum.Unit;

            if (onlineEsObject.IsTypeOf(OnlineEAMTZTagTableData.FullName) ||
                onlineEsObject.IsTypeOf(OnlineDocumentHandleData.FullName))
            {
                // Tag tables and document handles are filtered only during a complete or unit
                // upload; for any other action they stay in the list.
                if (isNoCompleteOrUnitUpload == false)
                {
                    return;
                }

                IOfflineOnlineStatus offlineOnlineStatus = onlineEsObject.GetService<IOfflineOnlineStatus>();
                // A null status service makes this comparison false, so the object stays.
                if (offlineOnlineStatus?.CompareState == OnlineCompareState.Same)
                {
                    collectionToFilter.Remove(onlineEsObject);
                }

                return;
            }

            IIECPLObject onlineObject = m_PlusLoadContext.IecplFacade.GetIECPLObject(onlineEsObject);

            // Objects without block logic, and FDB and SDB blocks, are never removed.
            if (onlineObject == null ||
                (onlineObject.Blocktype == BlockClass.BC_FDB) ||
                (onlineObject.Blocktype == BlockClass.BC_SDB))
            {
                return;
            }

            // Blocks are filtered only when the upload is neither complete nor unit.
            if (isNoCompleteOrUnitUpload)
            {
                ICoreObject offlineEsObject = m_SplOnlineService.FindOfflineObject(onlineEsObject);
                // When the online target is not connected, the counterpart is sought by type and
                // name in the offline target instead.
                if ((offlineEsObject == null) &&
                    !OfflineOnlineLinksExist())
                {
                    offlineEsObject = FindMatch(
                        onlineObject,
                        m_PlusLoadContext.LoadConnection.OfflineTarget);
                }

                bool objectWillBeUploaded = ObjectWillBeUploaded(
                    onlineEsObject,
                    offlineEsObject);

                // Runs whether or not the object stays, so its bracket items are resolved in both
                // cases; a null counterpart returns early inside.
                HandleBracketGroup(offlineEsObject, objectWillBeUploaded);

                if (!objectWillBeUploaded)
                {
                    collectionToFilter.Remove(onlineEsObject);
                }
            }
        }

        /// <summary>
        /// Looks up a block of the same type and name in matchingTarget and accepts it only when
        /// its number and unit name also agree; otherwise returns null.
        /// </summary>
        private ICoreObject FindMatch(IIECPLObject originalObject, ICoreObject matchingTarget)
        {
            IBlockService blockService = m_PlusLoadContext.CoreExtensionFacade
                .GetCommonService<IBlockService>(matchingTarget);

            IIECPLObject blockLogic = m_PlusLoadContext.IecplFacade
                .GetIECPLObject(blockService.FindBlockByName(matchingTarget,
                    originalObject.Blocktype,
                    originalObject.Name));

            // Example: the same name with number 5 in one target and 7 in the other gives null.
            if (blockLogic != null &&
                blockLogic.Number == originalObject.Number)
            {
                // The unit name reads through the null-conditional operator, so an element with a
                // null Unit gives a null name.
                if (blockLogic.UnitCodeElement?.Unit?.Name == originalObject.UnitCodeElement?.Unit?.Name)
                {
                    return blockLogic.CoreObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false only when the target is connected, the online compare state is Same and
        /// both objects have equal LoadRelevantModified stamps; every other case, including a
        /// missing timestamp, counts as an upload.
        /// </summary>
        private bool ObjectWillBeUploaded(ICoreObject onlineEsObject, ICoreObject offlineEsObject)
        {
            if (!OfflineOnlineLinksExist())
            {
                return true;
            }

            IOfflineOnlineStatus onlineStatus = m_PlusLoadContext.CoreExtensionFacade.GetService<IOfflineOnlineStatus>(onlineEsObject);
            // A null status service also leads to an upload.
            if (onlineStatus?.CompareState != OnlineCompareState.Same)
            {
                return true;
            }

            IIECPLTimeStamps onlineStamps   = m_PlusLoadContext.IecplFacade.GetIECPLObject(onlineEsObject)?.TimeStamps;
            IIECPLTimeStamps offlineStamps  = m_PlusLoadContext.IecplFacade.GetIECPLObject(offlineEsObject)?.TimeStamps;

            if (onlineStamps != null &&
                offlineStamps != null &&
                onlineStamps.LoadRelevantModified == offlineStamps.LoadRelevantModified)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each bracket of the offline object, adds the online objects linked by its items to
        /// ObjectsToLoad and deletes the objects of items that have no online counterpart; when the
        /// object itself will be uploaded, the bracket is deleted as well.
        /// </summary>
        private void HandleBracketGroup(ICoreObject offlineEsObject, bool objectWillBeUploaded)
        {
            if (offlineEsObject == null)
            {
                return;
            }

            ISWBracketHost bracketHost = m_PlusLoadContext.CoreExtensionFacade.GetService<ISWBracketHost>(offlineEsObject);
            if (bracketHost == null)
            {
                return;
            }

            // The loop walks a copy, because brackets are deleted inside it.
            List<ISWBracket> swBrackets = new List<ISWBracket>(bracketHost.Brackets);

            foreach (ISWBracket swBracket in swBrackets)
            {
                List<ICoreObject> objectsToRemove = new List<ICoreObject>();
                foreach (ISWBracketItem swBracketItem in swBracket.Items)
                {
                    ICoreObject referenceCoreObject = m_PlusLoadContext.CoreExtensionFacade.GetService<ICoreObject>(swBracketItem);

                    ICoreObject linkedObjectToLoad = m_SplOnlineService.FindOnlineObject(referenceCoreObject);
                    if ((linkedObjectToLoad == null) &&
                        !OfflineOnlineLinksExist())
                    {
                        linkedObjectToLoad = FindMatch(
                            m_PlusLoadContext.IecplFacade.GetIECPLObject(referenceCoreObject),
                            m_PlusLoadContext.LoadConnection.OnlineTarget);
                    }

                    // The Contains check keeps each linked object in ObjectsToLoad at most once.
                    if (linkedObjectToLoad == null)
                    {
                        objectsToRemove.Add(referenceCoreObject);
                    }
                    else if (ObjectWillBeUploaded(linkedObjectToLoad, referenceCoreObject) &&
                             !m_PlusLoadContext.LoadData.ObjectsToLoad.Contains(linkedObjectToLoad))
                    {
                        m_PlusLoadContext.LoadData.ObjectsToLoad.Add(linkedObjectToLoad);
                    }
                }

                // Runs once per bracket, even when the array is empty.
                offlineEsObject.Context.DeleteObjects(objectsToRemove.ToArray());

                if (objectWillBeUploaded)
                {
                    bracketHost.DeleteBracket(swBracket);
                }
            }
        }

        /// <summary>
        /// Links count as available only when the online target is Connected; any other state makes
        /// callers fall back to name matching and to treating objects as needing an upload.
        /// </summary>
        private bool OfflineOnlineLinksExist()
        {
            TargetOnlineState onlineState = m_SplOnlineService.GetOnlineState(m_PlusLoadContext.LoadConnection.OnlineTarget);

            return onlineState == TargetOnlineState.Connected;
        }
    }
}
