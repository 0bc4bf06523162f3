/*
 * Base for download strategies to a Plus target: it holds the load context, its data and two
 * guarded target folders, and leaves DoDownload and DoPostDownload to derived strategies. The
 * helpers stamp offline blocks and events with the download time, load the online object provider,
 * read the project compatibility version, and log one feedback message per download item. Feedback
 * names are looked up in the offline model first and then in the online model. Dispose releases
 * the guarded folders, which this class owns.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Utilities;

using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Documents.DocumentService.DOLInternal;

using BlockLogicDOL      = Siemens.Welrator.Lang.BlockLogic.DOL;
using BlockLogicInternal = Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.LoadService;
using Siemens.Automation.DomainServices.Messaging;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Automation.OMSPlus.Managed.DOLAccess.Extensions;


namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Base class for strategies to execute downloads of Plus projects
    /// </summary>
    public abstract class PlusDownloadStrategy : Strategy
    {
        #region Constructors

        protected PlusDownloadStrategy() : base()
        { 
        }

        protected PlusDownloadStrategy(IWorkingContext workingContext)
            : base(workingContext)
        {
        }

        #endregion

        #region Internal Members

        internal PlusLoadContextData m_loadContextData;
        internal IPlusLoadContext m_loadContext;
        /// <summary>
        /// Guarded handles to folders on the target; derived strategies fill them, and Dispose
        /// releases and clears them.
        /// </summary>
        internal GuardedObject m_guardedPlcProgramFolder;
        internal GuardedObject m_guardedConfigTypesFolder;

        internal PlusLoadContextData LoadContextData
        {
            get
            {
                return m_loadContextData;
            }
            set
            {
                m_loadContextData = value;
            }
        }

        internal IPlusLoadContext LoadContext
        {
            get
            {
                return m_loadContext;
            }
            set
            {
                m_loadContext = value;
            }
        }

        /// <summary>
        /// Clears each folder after disposing it, so calling Dispose again does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_guardedConfigTypesFolder != null)
            {
                m_guardedConfigTypesFolder.Dispose();
                m_guardedConfigTypesFolder = null;
            }
            if (m_guardedPlcProgramFolder != null)
            {
                m_guardedPlcProgramFolder.Dispose();
                m_guardedPlcProgramFolder = null;
            }
        }

        /// <summary>
        /// Performs a download to the Plus target. 
        /// </summary>
        /// <returns>True if the download succeeded, false otherwise</returns>
        public abstract bool DoDownload(int id);
        public abstract bool DoPostDownload(int id);

        /// <summary>
        /// Stamps the offline object of a download item with the context's download timestamp. A
        /// null item throws, an item with no offline object is skipped, and items that are neither
        /// blocks nor events are left unchanged.
        /// </summary>
        protected void SetLastDownloadTimestamp(IPlusDownloadItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // get corresponding offline object
            ICoreObject coreObject = this.m_loadContextData.OfflineModel.GetOfflineObject(item.Id);

            if (coreObject == null)
            {
                return;
            }

            DateTime timeStamp = this.m_loadContextData.DownloadTimestamp;

            if (item is PlusLoadContextData.PlusDownloadBlock)
            {
                // set download timestamp
                var blockObject = coreObject.GetIECPLObject();
                // For blocks the same timestamp is set as the last download and also added to the
                // block's download history.
                blockObject.TimeStamps.LastDownload = timeStamp;

                DownloadHistory.AddTimeStampToDownloadHistory(blockObject, timeStamp);
            }
            else if (item is PlusLoadContextData.PlusDownloadEvent)
            {
                // set download timestamp
                OBEventUtilities.SetEventDownloadTime(coreObject, timeStamp);
            }
        }

        /// <summary>
        /// Loads the provider by its type name through the DLC manager of the target's working
        /// context; the explicit cast throws if the loaded object does not implement
        /// IOnlineObjectProvider.
        /// </summary>
        protected static IOnlineObjectProvider GetOnlineObjectProvider(ICoreObject target)
        {
            IWorkingContext workingContext = target.GetWorkingContext();
            return (IOnlineObjectProvider)workingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.OfferedServices.PEOnlineObjectProvider");
        }
        /// <summary>
        /// Throws on a null provider, then returns the project version from its project
        /// compatibility feature set.
        /// </summary>
        protected System.Version GetCompatibilityVersionForDownload(IFeatureSetProvider featureSetProvider)
        {
            if (featureSetProvider is null)
            {
                throw new ArgumentNullException(nameof(featureSetProvider));
            }
            var projectCompatibilityFeatureSet = featureSetProvider.GetFeatureSet<IProjectCompatibilityFeatureSet>();
            return projectCompatibilityFeatureSet.ProjectVersion();
        }

        /// <summary>
        /// Logs the message messageID once for each item that can be named, passing the quoted name
        /// as the message parameter, and calls OnFeedbackMessageDone after each one. Returns false
        /// only for a null list; skipped items still lead to true.
        /// </summary>
        internal bool FeedBackMessage(IEnumerable<IPlusDownloadItem> blockList, string messageID)
        {
            if (blockList == null)
            {
                return false;
            }

            foreach (IPlusDownloadItem item in blockList)
            {
                string itemName = string.Empty;

                if (item is PlusLoadContextData.PlusDownloadBlock)
                {
                    // An item whose id is not of the expected id type, or that has no description
                    // in either model, is skipped with no message and no callback.
                    OnlineRid blockRid = item.Id as OnlineRid;

                    if (blockRid == null)
                    {
                        continue;
                    }

                    var blockDescription = LoadContextData.OfflineModel.GetBlockDescription(blockRid);

                    // Falls back to the online model when the offline model has no description for
                    // this id.
                    if (blockDescription == null)
                    {
                        blockDescription = LoadContextData.OnlineModel.GetBlockDescription(blockRid);
                    }

                    if (blockDescription == null)
                    {
                        continue;
                    }

                    itemName = blockDescription.Name;
                }
                else if (item is PlusLoadContextData.PlusDownloadTagTable)
                {
                    TagTableID tagTableID = item.Id as TagTableID;

                    if (tagTableID == null)
                    {
                        continue;
                    }

                    var tagTableDescription = LoadContextData.OfflineModel.GetTagTableDescription(tagTableID);

                    if (tagTableDescription == null)
                    {
                        tagTableDescription = LoadContextData.OnlineModel.GetTagTableDescription(tagTableID);
                    }

                    if (tagTableDescription == null)
                    {
                        continue;
                    }

                    itemName = tagTableDescription.Name;
                }
                else if (item is PlusLoadContextData.PlusDownloadProgramUnit)
                {
                    UnitID programUnitRid = item.Id as UnitID;
                    if (programUnitRid == null)
                    {
                        continue;
                    }

                    var programUnitDescription = LoadContextData.OfflineModel.GetProgramUnitDescription(programUnitRid);

                    if (programUnitDescription == null)
                    {
                        programUnitDescription = LoadContextData.OnlineModel.GetProgramUnitDescription(programUnitRid);
                    }

                    if (programUnitDescription == null)
                    {
                        continue;
                    }

                    itemName = programUnitDescription.Name;
                }
                else if (item is PlusLoadContextData.PlusDownloadDocument)
                {
                    var documentRId = item.Id as Load.DOL.Online.Plus.DocumentID;
                    if (documentRId == null)
                    {
                        continue;
                    }

                    VelvoTroDocument doc = LoadContextData.OfflineModel.GetDocument(documentRId);
                    if (doc == null)
                    {
                        doc = LoadContextData.OnlineModel.GetDocument(documentRId);
                    }
                    if (doc == null)
                    {
                        continue;
                    }
                    itemName = doc.DocumentName;
                }

                // Items of any other type reach this point with an empty name, so they are logged
                // as ''. A block named Main, for example, is logged as 'Main'.
                itemName = string.Format("'{0}'", itemName);
                MessageCellParameters msg = new MessageCellParameters(null, new object[] { itemName });
                // log success message
                LoadContext.MessagePathFactory.FeedbackContext.Log(
                    "Automation-DomainServices-LoadService",
                    messageID,
                    LoadContext.MessagePathFactory.DisplayStrategy,
                    msg,
                    null as string[],
                    LoadContext.ParentMessageCell
                    );
                // Runs only after a message was logged for this item.
                OnFeedbackMessageDone(messageID, item);
            }
            return true;
        }

        /// <summary>
        /// Hook for derived strategies, called once per logged feedback message; the base version
        /// does nothing.
        /// </summary>
        protected virtual void OnFeedbackMessageDone(string messageID, IPlusDownloadItem item)
        {
        }

        /// <summary>
        /// True exactly for the four item types whose names FeedBackMessage resolves: blocks, tag
        /// tables, program units and documents.
        /// </summary>
        protected virtual bool IsFeedbackRelevantItem(IPlusDownloadItem item)
        {
            return (item is PlusLoadContextData.PlusDownloadBlock) ||
                   (item is PlusLoadContextData.PlusDownloadTagTable) ||
                   (item is PlusLoadContextData.PlusDownloadProgramUnit) ||
                   (item is PlusLoadContextData.PlusDownloadDocument);
        }

        #endregion
    }
}
