namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.SplTagService;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Object = Siemens.Automation.OMSPlus.Managed.Object;

    /// <summary>
    /// The global constants (user constants of the tag tables) of a controller: the offline ones a download sends, the
    /// ones the controller holds (read from its global constants object: the constants' IFR in the main container,
    /// their line comments in element 1 of the secondary container), and the offline ones an upload recreates from
    /// those IFRs.
    /// </summary>
    internal class OMSPlusGlobalConst
    {
        /// <summary>The class id (exid) of the global constants objects, as the upload run reads them.</summary>
        private const uint s_GlobalConstantsExid = 4273u;

        /// <summary>The number of the global constants object of the ES content.</summary>
        private const uint s_GlobalConstantsNumber = 0xFFFFu;

        /// <summary>The attribute of the main container (the constants' IFR), as the upload transformator reads it.</summary>
        private const uint s_MainContainerAid = 4275u;

        /// <summary>The attribute of the secondary container (element 1: the line comments), as the upload transformator reads it.</summary>
        private const uint s_SecondaryContainerAid = 4683u;

        private readonly IWorkingContext m_WorkingContext;
        private readonly ICoreObject m_ControllerTarget;
        private readonly ISplTagService m_TagService;
        private readonly IDataTypeService m_DataTypeService;

        /// <param name="workingContext">The working context the tag services are loaded from.</param>
        /// <param name="controllerTarget">The offline controller target, or null where only the controller's constants are read.</param>
        public OMSPlusGlobalConst(IWorkingContext workingContext, ICoreObject controllerTarget)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            m_ControllerTarget = controllerTarget;
            m_TagService = (ISplTagService)m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
            m_DataTypeService = m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.DataTypeService") as IDataTypeService;
        }

        /// <summary>
        /// The user constants of all tag tables of the target, table by table (system constants are not downloaded).
        /// </summary>
        public IList GetGlobalConstants(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            var constants = new List<IBLTag>();
            foreach (ICoreObject tagTable in m_TagService.GetAllTagTables(controllerTarget))
            {
                constants.AddRange(m_TagService.GetTags(tagTable, false, true, false));
            }
            return constants;
        }

        /// <summary>
        /// The global constants the controller of the load holds, read from the IFRs of its global constants object;
        /// null where the controller has no such object.
        /// </summary>
        public List<SplTagInfo> GetOnlineGlobalConstantsFromIFRs(IPlusLoadContext loadContext)
        {
            if (loadContext == null)
            {
                throw new ArgumentNullException(nameof(loadContext));
            }
            uint rid = (uint)loadContext.RidService.GetGlobalConstantsRid((OnlineRid)s_GlobalConstantsExid, s_GlobalConstantsNumber);
            Object globalConstants = null;
            if (loadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(rid, ref globalConstants).Failed || globalConstants == null)
            {
                return null;
            }
            using (globalConstants)
            using (var mainContainer = new Value())
            using (var secondaryContainer = new Value())
            {
                byte[] constantData = null;
                if (globalConstants.GetVariable(new Aid(s_MainContainerAid), mainContainer).Failed || mainContainer.GetValue(ref constantData).Failed)
                {
                    return null;
                }
                IIFRManagerOnlineInternal ifrManager = TransformatorFactory.GetTransformator(loadContext).IfrManagerOnline;
                string lineComments = null;
                if (globalConstants.GetVariable(new Aid(s_SecondaryContainerAid), secondaryContainer).Succeeded)
                {
                    lineComments = ifrManager.RecreateSparseArrayIFR(secondaryContainer, DictTypes.DT_TAGS_LINE_COMMENTS, 1u);
                }
                ICoreObject target = m_ControllerTarget ?? loadContext.LoadConnection.OfflineTarget;
                return ReadConstants(target, ifrManager, constantData, lineComments, null, null);
            }
        }

        /// <summary>
        /// Recreates the offline global constants of the target from the IFRs an upload read: constants equal to their
        /// offline namesakes (in the target's cultures) stay; the others replace them or are created, with the
        /// modification time of the upload.
        /// </summary>
        public void RecreateGlobalConstantsFromIFRs(ICoreObject controllerTarget, IFRManagerOnline ifrManagerOnline, byte[] constantData, string lineComments, DateTime structTimestamp,
                                                    Dictionary<string, ICoreObject> tagTablesToUpload, VelvoTroEntityAllTagTables allOnlineTagTables, ITagCache allOfflineTags)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            var ifrManager = (IIFRManagerOnlineInternal)ifrManagerOnline;
            List<SplTagInfo> constantsFromAs = ReadConstants(controllerTarget, ifrManager, constantData, lineComments, tagTablesToUpload, allOnlineTagTables);
            var cultures = new List<CultureInfo>(HwcnMethodFacade.Create(m_WorkingContext).GetTargetCultureList(controllerTarget));

            var constantsToDelete = new List<ICoreObject>();
            var constantsToCreate = new List<SplTagInfo>();
            foreach (SplTagInfo constant in constantsFromAs)
            {
                IBLTag offlineConstant = allOfflineTags?.FindTag(constant.Name);
                bool equal = offlineConstant != null && m_TagService.Equals(offlineConstant, constant, cultures);
                if (offlineConstant != null && !equal)
                {
                    constantsToDelete.Add(((IBusinessLogicObject)offlineConstant).CoreObject);
                }
                if (!equal)
                {
                    constantsToCreate.Add(constant);
                }
            }

            // Deleted first, so a changed constant never stands twice under its name.
            if (constantsToDelete.Count > 0)
            {
                controllerTarget.Context.DeleteObjects(constantsToDelete.ToArray());
            }
            foreach (SplTagInfo constant in constantsToCreate)
            {
                IBLTag created = m_TagService.CreateRootTag(controllerTarget, constant, constant.TagTable);
                ICoreObject createdObject = (created as IBusinessLogicObject)?.CoreObject;
                if (createdObject != null)
                {
                    createdObject.GetCoreAttributes().ModifiedTime = structTimestamp;
                }
            }
        }

        /// <summary>
        /// The constants of the IFRs: the main container holds the ident container of the constants (compressed), the
        /// line comments their comments. Without data there are none.
        /// </summary>
        private List<SplTagInfo> ReadConstants(ICoreObject controllerTarget, IIFRManagerOnlineInternal ifrManager, byte[] constantData, string lineComments,
                                               Dictionary<string, ICoreObject> tagTablesToUpload, VelvoTroEntityAllTagTables allOnlineTagTables)
        {
            // The first byte names the compression; a shorter container holds no constants.
            if (constantData == null || constantData.Length <= 1)
            {
                return new List<SplTagInfo>();
            }
            string identContainerXml = Encoding.UTF8.GetString(ifrManager.UncompressByteArray(DictTypes.DT_TAGS_AND_AREAS_INTERFACE, constantData));
            if (string.IsNullOrEmpty(identContainerXml))
            {
                return new List<SplTagInfo>();
            }

            var tagTableCache = new Dictionary<string, ICoreObject>();
            foreach (ICoreObject tagTable in m_TagService.GetAllTagTables(controllerTarget))
            {
                tagTableCache[tagTable.GetName().ToLower(CultureInfo.InvariantCulture)] = tagTable;
            }
            bool isOnlineContext = controllerTarget.IsTypeOf(OnlineObjectData.FullName) || controllerTarget.IsTypeOf(CardReaderSlotData.FullName);
            var factory = new SplTagInfoFactory(controllerTarget.GetAttributeSet(typeof(IControllerTarget)) as IControllerTarget, tagTableCache,
                                                new MultilanguageCommentsRegenerator(controllerTarget.Context), tagTablesToUpload,
                                                allOnlineTagTables?.GetTagSnapshot(), m_DataTypeService, isOnlineContext);
            return factory.CreateTagInfosForConstants(lineComments, identContainerXml);
        }
    }
}
