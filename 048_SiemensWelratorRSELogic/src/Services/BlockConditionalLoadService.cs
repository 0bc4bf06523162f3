/*
 * Takes part in downloading a CPU as a check-before-download and post-download step. It decides
 * whether the RSE data of the CPU needs compiling and which RSE and OB blocks are added to the
 * download. PostAttach loads the block service and the RSE business logic, and
 * ICheckBeforeDownload.Init wraps the offline target of the load connection as the CPU object.
 * CheckForNeedCompile asks the business logic and caches the EnableRse setting, and ExpandDownload
 * relies on that cached flag together with the AutoDownload setting. The post-download methods do
 * no work and return true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Utilities.Tools;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.UserProjectManagementBL;
using Siemens.Automation.ReleaseManagement.ReleaseCheckInfos;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.Constants;
using Siemens.Welrator.Rse.Interfaces.Gui;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.GenericBlock;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;


namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Handles the download of CPU luts and peripheral lut objects
    /// </summary>
    public class BlockConditionalLoadService : IDlc, ICheckBeforeDownload, IPostDownload
    {
        /// <summary>
        /// CPU wrapper created in ICheckBeforeDownload.Init from the offline target of the load
        /// connection; it stays unset when there is no offline target and is cleared by
        /// ICheckBeforeDownload.Dispose.
        /// </summary>
        private IRSECoreObject m_CpuObject;

        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Never reassigned in this class, so CanUnload always reports OK.
        /// </summary>
        private PreDetachResults m_CanUnload = PreDetachResults.OK;

        private int m_Id;

        private ICommand m_Command;

        private ILoadMessageHeadline m_LoadMessageHeadline;

        private ILoadConnection m_LoadConnection;

        private IBlockService m_BlockService;

        private IRseBlockService m_RseBlockService;

        private IRseBlockService RseBlockServiceInst
        {
            get
            {
                if (null == m_RseBlockService)
                {
                    m_RseBlockService = (IRseBlockService)m_IRseBusinessLogic.GetService(typeof(IRseBlockService));
                }
                return m_RseBlockService;
            }
        }

        private IRseBusinessLogic m_IRseBusinessLogic;
        /// <summary>
        /// Set by CheckForNeedCompile from the EnableRse setting and read by ExpandDownload, so
        /// ExpandDownload adds nothing unless CheckForNeedCompile ran first on this instance and
        /// found the setting on.
        /// </summary>
        private bool m_IsEnableRseChecked = false;
        public BlockConditionalLoadService()
        { }
        #region IDisposable Members

        /// <summary>
        /// Only drops the command reference; the services and the CPU object are released by
        /// ICheckBeforeDownload.Dispose instead.
        /// </summary>
        public void Dispose()
        {
            m_Command = null;
        }
        #endregion

        #region IPostDownload Members

        /// <summary>
        /// Always returns true without looking at the id or any state.
        /// </summary>
        bool IPostDownload.Check(int id)
        {
            return true;
        }

        /// <summary>
        /// Always returns true; nothing is carried out after the download.
        /// </summary>
        bool IPostDownload.DoAction(int id)
        {
            return true;
        }

        #endregion

        #region IDlc Members

        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Only stores the context; the services that depend on it are loaded in PostAttach, so
        /// PostAttach must run before the check methods use m_BlockService or m_IRseBusinessLogic.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;

            /// Nothing to do here.
            return true;
        }

        public void PostAttach()
        {
            // Both services are resolved by name through the DLC manager and cast directly, so a
            // loaded object of another type raises InvalidCastException here.
            m_BlockService = (IBlockService)m_WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService");
            m_IRseBusinessLogic = (IRseBusinessLogic)m_WorkingContext.DlcManager.Load("Siemens.Simatic.Rse.Logic.Services.RseBusinessLogic");
        }

        public void PreDetach()
        {
        }

        /// <summary>
        /// The clone is only attached, not post-attached, so it has no block service or business
        /// logic until PostAttach is called on it, and it shares none of this instance's download
        /// state.
        /// </summary>
        public virtual IDlc Clone(IWorkingContext workingContext)
        {
            BlockConditionalLoadService clone = new BlockConditionalLoadService();
            clone.Attach(workingContext);
            return clone;
        }

        public PreDetachResults CanUnload
        {
            get
            {
                return m_CanUnload;
            }
        }

        public void Detach()
        {
        }
        #endregion

        #region ILoadService Members


        /// <summary>
        /// Validates and stores the download parameters; unlike the check-before-download Init it
        /// does not create the CPU object, which the post-download methods never use.
        /// </summary>
        void IPostDownload.Init(int id, ICommand command, 
            IMessagePathFactory messagePathFactory, 
            ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState,
            ILoadData loadData, ILoadCommonData loadCommonData)
        {
            if (null == command)
            {
                throw new ArgumentNullException("command", "The ICommand parameter command couldn't be null!");
            }
            if (null == loadMessageHeadline)
            {
                throw new ArgumentNullException("loadMessageHeadline", "The ILoadMessageHeadline parameter command couldn't be null!");
            }
            if (null == loadConnection)
            {
                throw new ArgumentNullException("loadConnection", "The ILoadConnection parameter command couldn't be null!");
            }
            m_Id = id;
            m_Command = command;
            m_LoadMessageHeadline = loadMessageHeadline;
            m_LoadConnection = loadConnection;

        }


        void ICheckBeforeDownload.Init(int id, ICommand command, 
            IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, 
            ILoadConnection loadConnection, ILoadData loadData, 
            ILoadCommonData loadCommonData)
        {
            if (null == command)
            {
                throw new ArgumentNullException("command", "The ICommand parameter command couldn't be null!");
            }
            if (null == loadMessageHeadline)
            {
                throw new ArgumentNullException("loadMessageHeadline", "The ILoadMessageHeadline parameter command couldn't be null!");
            }
            if (null == loadConnection)
            {
                throw new ArgumentNullException("loadConnection", "The ILoadConnection parameter command couldn't be null!");
            }
            m_Id = id;
            m_Command = command;
            m_LoadMessageHeadline = loadMessageHeadline;
            m_LoadConnection = loadConnection;
            // A failure while wrapping the offline target is only passed to RseHelper.Assert,
            // leaving m_CpuObject with the value it had before.
            try
            {
                if (null != loadConnection)
                {
                    Automation.ObjectFrame.ICoreObject target = loadConnection.OfflineTarget;
                    if (null != target)
                    {
                        m_CpuObject = new RSECoreObject(target);
                    }
                }
            }
            catch (Exception ex)
            {
                RseHelper.Assert(false, ex.Message);
            }
            
        }

        void ICheckBeforeDownload.CheckBeforeDownload(int id)
        {
            RseHelper.Assert(false, "NYI");
        }

 
        /// <summary>
        /// Asks the business logic whether the CPU needs an RSE compile and caches the EnableRse
        /// setting for ExpandDownload. When a compile is needed, three NeedCompile entries for the
        /// CPU are appended, tagged DGRSE, RSES7BLOCK and RSESDB. Any exception, including one
        /// caused by a missing CPU object, goes to RseHelper.Assert and the method returns false.
        /// </summary>
        bool ICheckBeforeDownload.CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            try
            {
                bool isDownloadNecessary;
                ICoreObject cpuObject = (ICoreObject)m_CpuObject.TheObject;
                using (RseInstanceData instanceData = GetInstanceData(m_CpuObject))
                {
                    isDownloadNecessary = m_IRseBusinessLogic.CheckForNeedCompile(cpuObject, instanceData);
                    // Read inside the using block because instanceData is disposed when the block
                    // ends.
                    m_IsEnableRseChecked = IsEnableRseChecked(instanceData);
                    if (isDownloadNecessary)
                    {
                        if (objectsToCompileList == null)
                        {
                            objectsToCompileList = new List<NeedCompile>();
                        }
                        objectsToCompileList.Add(new NeedCompile(cpuObject, "DGRSE"));
                        objectsToCompileList.Add(new NeedCompile(cpuObject, "RSES7BLOCK"));
                        objectsToCompileList.Add(new NeedCompile(cpuObject, "RSESDB"));
                    }
                }
                return isDownloadNecessary;
            }
            catch (Exception ex)
            {
                RseHelper.Assert(false, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds entries only when a CPU object exists, its AutoDownload setting is on and the
        /// EnableRse flag cached by CheckForNeedCompile is set. For example, with AutoDownload on
        /// but CheckForNeedCompile never called, the flag is still false and the method returns
        /// false without adding anything.
        /// </summary>
        bool ICheckBeforeDownload.ExpandDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            try
            {
                bool nonEmpty = false;
                IRSECoreObject cpuObject = m_CpuObject;
                if (null != cpuObject 
                    && IsAutoDownloadChecked(cpuObject, m_IRseBusinessLogic)
                    && m_IsEnableRseChecked == true)
                {
                    // RSE blocks are added first, then every OB of the CPU; the result is true if
                    // either list contributed at least one entry.
                    IList existingRseBlocks = GetExistingRseBlocks(m_BlockService, cpuObject);
                    if (AddBlocks(existingRseBlocks, additionalObjectsToDownloadList))
                    {
                        nonEmpty = true;
                    }

                    IList existingOBBlocks = GetExistingOBBlocks(m_BlockService, cpuObject);
                    if (AddBlocks(existingOBBlocks, additionalObjectsToDownloadList))
                    {
                        nonEmpty = true;
                    }
                }
                return nonEmpty;
            }
            catch (Exception ex)
            {
                RseHelper.Assert(false, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns null for a null CPU; a using statement over null simply disposes nothing.
        /// </summary>
        private RseInstanceData GetInstanceData(IRSECoreObject cpuObject)
        {
            if (cpuObject != null)
            {
                return new RseInstanceData(GetRseIecplFacade(m_IRseBusinessLogic),
                    cpuObject, new ObjectFrameAccessorService(), m_IRseBusinessLogic, true);
            }
            return null;
        }

        /// <summary>
        /// Collects all OBs of the CPU regardless of programming language; null when either
        /// argument is null.
        /// </summary>
        private IList GetExistingOBBlocks(IBlockService blockService, IRSECoreObject cpuObject)
        {
            IList existingRseBlocks = null;
            if (blockService != null && cpuObject != null)
            {
                existingRseBlocks = cpuObject.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.SIMATIC_OB, ProgrammingLanguage.UNDECLARED);
            }
            return existingRseBlocks;
        }


        /// <summary>
        /// Builds short-lived instance data just to read the AutoDownload setting and disposes it
        /// before returning. A missing CPU, business logic or settings proxy yields false. Unlike
        /// GetInstanceData, it uses the constructor without the trailing true argument.
        /// </summary>
        private static bool IsAutoDownloadChecked(IRSECoreObject cpuObject, IRseBusinessLogic iRseBusinessLogic)
        {
            bool autoDownload = false;
            IRseInstanceData instance = null;
            IRseSettingsProxy settingsProxy = null;
            if (null != cpuObject && null != iRseBusinessLogic)
            {
                instance = new RseInstanceData(GetRseIecplFacade(iRseBusinessLogic),
                    cpuObject, new ObjectFrameAccessorService(), iRseBusinessLogic);
            }
            if (null != instance)
            {
                settingsProxy = instance.SettingsProxy;
            }
            if (null != settingsProxy)
            {
                autoDownload = settingsProxy.AutoDownload;
            }
            if (null != instance)
            {
                instance.Dispose();
            }
            return autoDownload;
        }

        /// <summary>
        /// A facade is created only when the provider is the concrete RseBusinessLogic class; any
        /// other implementation gives null, which is then handed on to RseInstanceData.
        /// </summary>
        private static IRSEIecplFacade GetRseIecplFacade(IServiceProvider serviceProvider)
        {
            IRSEIecplFacade rseIecplFacade = null;
            RseBusinessLogic rseBL = serviceProvider as RseBusinessLogic;
            if (rseBL != null)
            {
                rseIecplFacade = new Siemens.Welrator.RSE.Logic.BusinessLogic.RseIecplFacade(rseBL.WorkingContext);
            }
            return rseIecplFacade;
        }

        /// <summary>
        /// Throws for null instance data rather than returning false.
        /// </summary>
        private static bool IsEnableRseChecked(IRseInstanceData instanceData)
        {
            if (null == instanceData)
            {
                throw new ArgumentNullException("instanceData");
            }
            return instanceData.SettingsProxy.EnableRse;
        }

        /// <summary>
        /// obtain all RSE related blocks/structures
        /// </summary>
        /// <param name="blockService">blockService</param>
        /// <param name="cpuObject">current CPU</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="needed all")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="blockService", Justification="checked")]
        public static IList GetExistingRseBlocks(IBlockService blockService, IRSECoreObject cpuObject)
        {
            // Returns null when either argument is null. Otherwise the list of data blocks in RSE
            // data language serves as the accumulator. UDTs in DB language and FCs and FBs in
            // BRIVOBEX are appended only when IsRSEBlock confirms them, so other blocks of those
            // types are left out.
            IList existingRseBlocks = null;
            if (blockService == null)
            {                
                return existingRseBlocks;
            }
            if (cpuObject == null)
            {
                return existingRseBlocks;
            }

            existingRseBlocks = cpuObject.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.SIMATIC_DB, ProgrammingLanguage.SIMATIC_RSE_DATA);

            IList udt = cpuObject.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.UDT_DEFAULT, ProgrammingLanguage.DB);
            if (udt.Count > 0)
            {
                foreach (IRSECoreObject structObject in udt)
                {
                    if (structObject.IsRSEBlock())
                    {
                        existingRseBlocks.Add(structObject);
                    }
                }
            }
            
            udt = cpuObject.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.SIMATIC_FC, ProgrammingLanguage.BRIVOBEX);
            if (udt.Count > 0)
            {
                foreach (IRSECoreObject structObject in udt)
                {
                    if (structObject.IsRSEBlock())
                    {
                        existingRseBlocks.Add(structObject);
                    }
                }
            }

            udt = cpuObject.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.SIMATIC_FB, ProgrammingLanguage.BRIVOBEX);
            if (udt.Count > 0)
            {
                foreach (IRSECoreObject structObject in udt)
                {
                    if (structObject.IsRSEBlock())
                    {
                        existingRseBlocks.Add(structObject);
                    }
                }
            }

            return existingRseBlocks;
        }


        /// <summary>
        /// Wraps every element, cast to ICoreObject, in an ExpandDownload and appends it, with no
        /// duplicate check. Returns false for a null or empty list and true once one entry was
        /// added.
        /// </summary>
        private static bool AddBlocks(IList existingRseBlocks, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            bool nonEmpty = false;
            if (existingRseBlocks != null)
            {
                ExpandDownload downLoad;
                foreach (Object existingRseBlock in existingRseBlocks)
                {
                    downLoad = new ExpandDownload((ICoreObject)existingRseBlock);
                    additionalObjectsToDownloadList.Add(downLoad);
                    nonEmpty = true;
                }
            }
            return nonEmpty;
        }


        private static bool IsDeviceObject(IRSECoreObject coreObject)
        {
            return null != coreObject && coreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.DeviceData));
        }

        private static bool IsFolderObject(IRSECoreObject coreObject)
        {
            return null != coreObject && coreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.FolderData));
        }

        /// <summary>
        /// Releases the references used by the download checks; after this, CheckForNeedCompile and
        /// ExpandDownload have no CPU object or business logic to work with.
        /// </summary>
        void ICheckBeforeDownload.Dispose()
        {
            m_Command = null;
            m_BlockService = null;
            m_IRseBusinessLogic = null;
            m_CpuObject = null;
        }
        #endregion
    }
}
