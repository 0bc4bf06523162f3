/*
 * Routes document errors into a feedback context as messages grouped under one cell per document.
 * Callers obtain the provider as IDocumentErrorLogger through GetLogger. Log then creates or
 * reuses a document cell, keyed by the document path joined with backslashes plus the document
 * name, and writes each error beneath it. Each error's severity is mapped to a message class, and
 * each error gets a navigator that opens the document at the error's start. A new document cell
 * goes under the message cell of the matching data-types group in the unit named by the path, or
 * under the first active message list entry when the factory returns null. The cache lives as long
 * as the provider, so repeated logs for one document share its cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Tools;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Interfaces;
using Siemens.Automation.DomainModel.ObjectFrame.Extensions;
using Siemens.Automation.DomainObject.ObjectFrame.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Documents.DOLInternal.Editor;
using Siemens.Welrator.Lang.Documents.DOLInternal.Logging;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.Logging
{
    class MakeDocumentLoggerProvider : ILoggerProvider, IDocumentErrorLogger
    {
        #region Constructors

        /// <summary>
        /// All three dependencies are mandatory; the cell cache starts empty for each provider
        /// instance.
        /// </summary>
        public MakeDocumentLoggerProvider(
            IFeedbackContext feedbackContext,
            IMessagePathFactory messagePathFactory,
            ICoreObject target)
        {
            m_FeedbackContext = feedbackContext ?? throw new ArgumentNullException("feedbackContext");
            m_MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException("messagePathFactory");
            m_Target = target ?? throw new ArgumentNullException("target");
            m_MessageCellCache = new Dictionary<string, IMessageCell>();
        }
        #endregion Constructors

        #region ILoggerProvider

        /// <summary>
        /// Only a request for IDocumentErrorLogger returns this instance; any other logger type
        /// yields null.
        /// </summary>
        T ILoggerProvider.GetLogger<T>()
        {
            if (typeof(T) == typeof(IDocumentErrorLogger))
            {
                return this as T;
            }

            return null;
        }
        #endregion

        #region IDocumentErrorLogger

        void IDocumentErrorLogger.Log(SplDocument document, IList<IDocumentErrorInfo> errorInfoList)
        {
            // The document cell is resolved before the loop so that all errors of this call share
            // one parent; with an empty errorInfoList, only the cell is fetched or created.
            IMessageCell folderCell = LogDocumentNode(document.Name, document.Path);

            foreach (IDocumentErrorInfo info in errorInfoList)
            {
                // Severities 1, 2 and 3 map to info, warning and error; any other value keeps the
                // default MessageClass value.
                var msgType = default(MessageClass);
                switch (info.Severity)
                {
                    case 1:
                        msgType = MessageClass.DEF_MSGCLASS_Info;
                        break;
                    case 2:
                        msgType = MessageClass.DEF_MSGCLASS_Warning;
                        break;
                    case 3:
                        msgType = MessageClass.DEF_MSGCLASS_Error;
                        break;
                }

                MultiLanguageString messageText = new MultiLanguageString(info.Message);
                // Each message gets its own navigator built from the error's start and end points
                // and the document. The same text fills both text parameters, and folderCell makes
                // the message a child of the document cell.
                m_FeedbackContext.LogDirect(msgType, 0, 0, messageText, messageText, true,
                    new MakeDocumentLocationNavigator(new NVTDocumentLocation(info.StartPoint, info.EndPoint, document), m_Target),
                    0, null, false, null, null, 0, 0, null, null, folderCell);
            }
        }

        IMessageCell LogDocumentNode(string documentName, IReadOnlyList<string> documentPath)
        {
            // Looking up by id gives each document a single cell per provider, however many Log
            // calls report on it.
            string id = GetDocumentId(documentName, documentPath);

            if (m_MessageCellCache.TryGetValue(id, out IMessageCell cell))
            {
                return cell;
            }

            // Document cell does not exist. Try to obtain a cell for the containing 'folder'
            IBrowsable containingFolder = GetContainingFolder(documentPath);
            // A null result from the factory falls back to the first entry of the active message
            // list.
            IMessageCell messageCell = m_MessagePathFactory.GetMessageCell(containingFolder) ?? m_FeedbackContext.ActiveMessageList[0];

            // Create cell, add it to cache
            cell = m_FeedbackContext.Log("Automation-DomainServices-CompileService", "CompilePathMessage", DisplayStrategy.SingleCell, null, null, messageCell);

            // The document cell navigates by document name only; the error messages beneath it
            // carry the precise positions.
            cell.LocationNavigator = new Lang.Make.DOL.Logging.TextLocationNavigator(documentName);

            // The flush happens only when the cell is created; later calls return the cached cell
            // without flushing again.
            cell.FlushDelayed(m_FeedbackContext, DisplayStrategy.SingleCell);

            // Add cannot collide with an existing entry, because TryGetValue found no entry for
            // this id.
            m_MessageCellCache.Add(id, cell);
            return cell;
        }

        IBrowsable GetContainingFolder(IReadOnlyList<string> pathList)
        {
            ICoreObject targetGroup = null;

            // A folder is resolved only when a unit is found and the second path element is TYPES;
            // otherwise null is returned.
            ISplSwUnit unit = GetSwUnit(pathList);
            if (unit != null)
            {
                ICoreObject dataTypesRoot = unit.CoreObject.GetPlcDataTypesFolder();

                // A path of exactly the unit and TYPES maps to the data-types root; longer paths
                // descend into groups starting at index 2.
                if (pathList[1] == "TYPES")
                {
                    if (pathList.Count == 2)
                    {
                        targetGroup = dataTypesRoot;
                    }
                    else
                    {
                        targetGroup = GetContainingGroup(dataTypesRoot, pathList, 2);
                    }
                }
                    
            }
            // The cast yields null when nothing was resolved or the object is not browsable.
            return targetGroup as IBrowsable;
        }
        
        // NVT documentPath has
        // - 1: Unitname
        // - 2: TYPES
        // - 3+: Group names
        ICoreObject GetContainingGroup(ICoreObject folder, IReadOnlyList<string> pathList, int indexOfGroup)
        {
            // Starting from folder means a partial match returns the deepest group found. For
            // example, for Unit1\TYPES\A\B where A exists but B does not, the inner call finds no
            // B and returns A. If A is missing as well, the root itself is returned.
            ICoreObject targetGroup = folder;
            using (ICoreObjectCollection aggregatedElements = folder.GetLinkedObjects(FolderData.AggregatedElements.Id)) 
            {
                if (aggregatedElements != null && aggregatedElements.Count > 0)
                {
                    foreach (ICoreObject subFolder in aggregatedElements)
                    {
                        // Only folder-typed children are considered, and names are compared
                        // exactly and case-sensitively.
                        if (subFolder.IsTypeOf(FolderData.FullName))
                        {
                            string pathToFind = pathList[indexOfGroup];
                            if (subFolder.GetName().Equals(pathToFind))
                            {
                                // When this name is the last path element, the subfolder is the
                                // result; otherwise the search recurses one level deeper and stops
                                // scanning the remaining siblings.
                                if (pathList.Count == indexOfGroup + 1)
                                {
                                    return subFolder; // found the target group
                                }

                                targetGroup = GetContainingGroup(subFolder, pathList, indexOfGroup + 1);
                                break;
                            }
                        }
                    }
                }
            }
            return targetGroup;
        }

        ISplSwUnit GetSwUnit(IReadOnlyList<string> pathList)
        {
            // The unit manager is fetched for the target on every call and then asked for the unit
            // named by the path.
            ISplSwUnitManager unitManager = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitManager>(m_Target);
            return unitManager.FindUnit(GetUnitName(pathList));
        }

        string GetUnitName(IReadOnlyList<string> pathList)
        {
            // The unit name is taken from index 0 only for paths whose element at index 1 is
            // TYPES.
            int indexOfUnit = 1; // UnitName\TYPES\... 
            string unitName = string.Empty;
            if(pathList[indexOfUnit] == "TYPES"){
                unitName = pathList[indexOfUnit - 1];
            }
            return unitName;
        }

        static string GetDocumentId(string documentName, IReadOnlyList<string> documentPath)
        {
            // For example, path Unit1, TYPES, G1 with name Doc gives the id Unit1\TYPES\G1\Doc on
            // Windows.
            return System.IO.Path.Combine(documentPath.Join(@"\"), documentName);
        }
        #endregion

        #region Members

        readonly IFeedbackContext m_FeedbackContext;
        readonly IMessagePathFactory m_MessagePathFactory;
        readonly ICoreObject m_Target;
        readonly IDictionary<string, IMessageCell> m_MessageCellCache;

        #endregion Members

        /// <summary>
        /// Builds new DocumentMessageLocationPoint values from the line and column of the message
        /// points, so the location does not keep the message points themselves.
        /// </summary>
        class NVTDocumentLocation : IDocumentMessageLocation {
            public NVTDocumentLocation(IMessagePoint startPoint, IMessagePoint endPoint, SplDocument document) {
                this.StartPoint = new DocumentMessageLocationPoint(startPoint.Line, startPoint.Column);
                this.EndPoint = new DocumentMessageLocationPoint(endPoint.Line, endPoint.Column);
                this.Document = document;
            }

            public DocumentMessageLocationPoint StartPoint { get;  }

            public DocumentMessageLocationPoint EndPoint { get;  }

            public Documents.DOLInternal.DocumentService.SplDocument Document { get; }
        }
    }
}
