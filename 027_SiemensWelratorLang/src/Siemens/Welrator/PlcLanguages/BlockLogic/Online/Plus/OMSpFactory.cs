/*
 * Builds block wrappers for a controller reached through an online client session. After
 * construction, Init stores the session, working context and controller target. It also rebuilds
 * the trimmer filter list, the block-access helper and the content factory, and sets the byte
 * order. Callers then collect OmspBlock wrappers through GetTrimmerOnlineBlocks,
 * GetPlcContentOnlineBlocks or GetTrimmerOnlineDBs, each wrapper getting this factory passed in.
 * Most entry points return null or false until Init has run, and CreateOmspBlockWrapper throws
 * once the dispose flags are set. The SD-card flag switches program and DB reads to direct object
 * lookups and makes the change-stamp check return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    /**
     * This is the main Factory entry for all available online features.
     * 
     */
    internal class OMSpFactory : IDisposable
    {
        /// <summary>
        /// Set only by the public constructor. When true, program and DB reads skip the
        /// block-access checks, and IsPlcProgramChangeValid returns false.
        /// </summary>
        private bool m_SDCard;
        /// <summary>
        /// Kept by Init. A later Init replaces it only when a different session is passed or the
        /// stored one is destroyed.
        /// </summary>
        private Automation.OMSPlus.Managed.ClientSession m_ClientSession;
        private Automation.Basics.IWorkingContext m_WorkingContext;
        private Automation.ObjectFrame.ICoreObject m_ControllerTarget;
        /// <summary>
        /// Created in the working-context constructor and exposed through IFRManager; nothing else
        /// here uses it.
        /// </summary>
        private IFRManagerOnline m_IFRManager;
        /// <summary>
        /// Created in the working-context constructor; it reports failures through ShowError.
        /// </summary>
        private Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspErrorHandling m_ErrorHandling;
        /// <summary>
        /// Rebuilt on every Init from the server's project version and the controller target. Its
        /// OMSFilterObjects list decides which class RIDs GetTrimmerOnlineBlocks accepts as blocks.
        /// </summary>
        private Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmsPlusTrimmerList m_TrimmerList;
        /// <summary>
        /// Obtained in Init. It must grant header or block access before the matching objects are
        /// read from the proxy root.
        /// </summary>
        private PlcLanguages.BlockLogic.Online.OnlineReader.IOnlinePlusBlockAccess m_OnlineBlockAccess;
        /// <summary>
        /// Null until the GlobalRidService getter first runs, which then creates and keeps it.
        /// </summary>
        private PlcLanguages.Online.RidService.IGlobalRidService m_GlobalRidService;

        internal Automation.OMSPlus.Managed.ClientSession ClientSession
        { get { return this.m_ClientSession; } }
        internal Automation.Basics.IWorkingContext WorkingContext
        { get { return this.m_WorkingContext; } }
        internal Automation.ObjectFrame.ICoreObject ControllerTarget
        { get { return this.m_ControllerTarget; } }

        /// <summary>
        /// Returns in any case a new Object!!! Please use the using {} statement to release the rights !!!!
        /// If an error occurs or the PLCProgram is not available, the function returns null.
        /// </summary>
        /// <returns></returns>
        internal Automation.OMSPlus.Managed.GuardedObject GetGuardedObjectPLCProgram()
        {
            // Before Init the session field is unset, so return null instead of dereferencing it.
            if (!this.m_IsInitialized)
            {
                return null;
            }
            // A destroyed session or a missing proxy root means there is no object tree to read
            // from.
            if (this.ClientSession.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.OBJECT_STATE_DESTROYED
            || this.ClientSession.ProxyObjectRoot == null)
            {
                // The PLC not exist anymore!
                return null;
            }
            // init the out parameter, this must be initialized even when doesn't exist.
            Automation.OMSPlus.Managed.GuardedObject guardedPLCProgram = null;
            // This same fixed RID is used for the program lookup in both the SD-card path and the
            // header path below.
            Automation.OMSPlus.Managed.Rid progRID = new Automation.OMSPlus.Managed.Rid((uint)3);
            Automation.OMSPlus.Managed.Error error = new Automation.OMSPlus.Managed.Error();
            // The SD-card path skips the header access check and returns whatever the lookup left
            // in the ref argument, so the caller may receive null.
            if (true == this.IsSDCard)
            {
                error = this.ClientSession.ProxyObjectRoot.GetObjectFromID(progRID.RID, ref guardedPLCProgram);
                return guardedPLCProgram;
            }

            /* Failsafe for request block headers */
            if (m_OnlineBlockAccess.AllHeaders())
            {
                // The object is fetched only after block access reports that all headers are
                // available.
                error = this.ClientSession.ProxyObjectRoot.GetObjectFromID(progRID.RID, ref guardedPLCProgram);
                if (error.Failed)
                {                    
                    // On failure, any partly obtained guard is released and disposed before the
                    // error is shown, so no guard reaches the caller.
                    if (guardedPLCProgram != null)
                    {
                        guardedPLCProgram.ReleaseGuard();
                        guardedPLCProgram.Dispose();
                    }
                    this.ErrorHandling.ShowError(error);
                    return null;
                }
            }
            else
            {
                // A refused header access has no Error object of its own. A fresh one gets the
                // unique-confirm-fault code so that ShowError has something to report.
                error.CompleteCode = (long)OMSErrorInfoIDs.OMSErrorUniqueConfirmFault;
                this.ErrorHandling.ShowError(error);
                return null;
            }           
            return guardedPLCProgram;
        }

        internal bool IsInitialized { get { return this.m_IsInitialized; } }
        /// <summary>
        /// Both flags start true, so an instance built only with the working-context constructor
        /// counts as disposed, and CreateOmspBlockWrapper throws, until Init clears them.
        /// </summary>
        bool m_IsDisposed = true;
        bool m_IsDisposing = true;
        internal bool IsDisposing { get { return this.m_IsDisposing; } set { this.m_IsDisposing = value; } }
        internal bool IsDisposed { get { return this.m_IsDisposed; } set { this.m_IsDisposed = value; } }
        internal bool IsSDCard { get { return this.m_SDCard; } }
        internal IFRManagerOnline IFRManager { get { return this.m_IFRManager; } }
        internal Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspErrorHandling ErrorHandling { get { return this.m_ErrorHandling; } }

        /// <summary>
        /// Set by GetTrimmerOnlineBlocks and GetPlcContentOnlineBlocks. GetTrimmerOnlineDBs only
        /// reads it for entity lookups, so there it stays null until one of those has run.
        /// </summary>
        internal Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroContentInfo PlcContentInfo { get; private set; }
        /// <summary>
        /// Loaded by name through the working context's DlcManager in Init; the as cast leaves it
        /// null if the loaded object is of another type.
        /// </summary>
        private Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroContentFactory PlcContentFactory { get; set; }
        private bool m_IsInitialized = false;

        internal PlcLanguages.Online.RidService.IGlobalRidService GlobalRidService
        {
            get
            {
                // Created on first access and reused afterwards.
                if (this.m_GlobalRidService == null)
                {
                    this.m_GlobalRidService = new Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService.RidServiceFactory().GetGlobalRidService();
                }

                return this.m_GlobalRidService;
            }
        }

        /// <summary>
        /// Chains to the working-context constructor, which creates the IFR manager and error
        /// handling, then records the SD-card flag before Init runs.
        /// </summary>
        public OMSpFactory(Automation.OMSPlus.Managed.ClientSession clientSession, Automation.Basics.IWorkingContext workingContext, Automation.ObjectFrame.ICoreObject controllerTarget, bool sdCard = false) : this(workingContext)
        {
            this.m_SDCard = sdCard;
            Init(clientSession, workingContext, controllerTarget);
        }

        /**
		 * default constructor
		 * 
		 */
        internal OMSpFactory(Automation.Basics.IWorkingContext workingContext)
        {
            // Leaves the instance uninitialized; Init must be called before any read method
            // returns data.
            this.m_IsInitialized = false;
            this.m_IFRManager = new IFRManagerOnline(workingContext);
            this.m_ErrorHandling = new Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspErrorHandling();
        }

        /// <summary>
        /// The first call stores the arguments and clears both dispose flags. Later calls take the
        /// new arguments only when the session differs or the stored one is destroyed; otherwise
        /// the arguments are ignored. Either way, the trimmer list, block access, content factory
        /// and byte order are set up again from the stored session, so that session must be
        /// non-null here.
        /// </summary>
        internal void Init(Automation.OMSPlus.Managed.ClientSession clientSession, Automation.Basics.IWorkingContext workingContext, Automation.ObjectFrame.ICoreObject controllerTarget)
        {
            if (false == this.IsInitialized)
            {
                IsDisposed = false;
                IsDisposing = false;
                this.m_ClientSession = clientSession;
                this.m_WorkingContext = workingContext;
                this.m_ControllerTarget = controllerTarget;
                this.m_IsInitialized = true;
            }
            else
            {
                // For example, calling again with the same live session keeps all stored fields,
                // but still falls through to the rebuild steps below.
                if (this.m_ClientSession != clientSession
                || (this.m_ClientSession != null && this.m_ClientSession.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.OBJECT_STATE_DESTROYED)
                   )
                {
                    IsDisposed = false;
                    IsDisposing = false;
                    this.m_ClientSession = clientSession;
                    this.m_WorkingContext = workingContext;
                    this.m_ControllerTarget = controllerTarget;
                    this.m_IsInitialized = true;
                }
            }
            // Needs ClientSession.ServerVersion, so it can only run after a session has been
            // stored above.
            m_TrimmerList = new Welrator.Lang.BlockLogic.DOL.Online.Plus.OmsPlusTrimmerList(ClientSession.ServerVersion.ProjectOMS, m_ControllerTarget);


            // Block access is tied to the current target and session, so it is fetched anew after
            // any change of session.
            this.m_OnlineBlockAccess = PlcLanguages.BlockLogic.Online.OnlineReader.OnlineBlockAccess.GetBlockAccess(ControllerTarget, ClientSession);
            this.PlcContentFactory = this.m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory") as Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroContentFactory;
            // Applies the controller's byte order to the session's proxy root.
            SetEndianess();
        }       
        /// <summary>
        /// Throws while the dispose flags are set. Otherwise it returns the wrapper only when the
        /// wrapper reports itself Valid, and null in every other case.
        /// </summary>
        internal Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock CreateOmspBlockWrapper(Automation.OMSPlus.Managed.Rid rid, Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo plcEntity = null)
        {
            if (IsDisposed || IsDisposing)
            {
                throw new InvalidOperationException("The OMSpFactory is already disposed!");
            }
            Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock block = new Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock(this, rid, plcEntity);
            if (false == block.Valid)
            {
                return null;
            }
            return block;
        }
                
        /**
		 * Get a collection of OmsPlusBlocks present on the controller. This function
		 * determines the list of present blocks based on the "FilterObjects"-attribute of the 
		 * "PLC Program"-object.
		 * @param [out] plcTargetEntityInfo entity info of the PLC target
		 * @return collection of OmsPlusBlocks
		 */
        internal OMSpCollection GetTrimmerOnlineBlocks(out Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo plcTargetEntityInfo)
        {            
            // Assigned first so that every early return leaves the out value null.
            plcTargetEntityInfo = null;

            if (!m_IsInitialized)
            {
                return null;
            }

            // Created before the program lookup, so a missing program gives an empty collection;
            // null is returned only when Init has not run.
            OMSpCollection convertedBlocks = new OMSpCollection();

            // The using statement disposes the program guard after the loop and the target lookup,
            // even if one of them throws.
            using (Automation.OMSPlus.Managed.GuardedObject plcProgram = GetGuardedObjectPLCProgram())
            {
                // no PLC program available
                if (plcProgram == null)
                {
                    return convertedBlocks;
                }

                // Requests access to the content object before GetPlcContentInfo reads it below.
                m_OnlineBlockAccess.AccessBlock(GlobalRidService.GetGlobalConstantsRid(OnlineRid.SPL_PLC_CONTENT, 0xFFFFu));

                // Try to get PLC content infos
                this.PlcContentInfo = GetPlcContentInfo(plcProgram);

                /* Get all objects of the PLCProgram, to get only the blocks
                   select only the "block rids" by using the filter attribute from OMSPlus and the
                   filter id list. */
                List<Automation.OMSPlus.Managed.Object> children = OmsPlusBlockUtilities2.GetChildObjects(plcProgram.ObjectGuarded);
                // A child is taken as a block when its class RID is in the trimmer filter list, or
                // its class is one of the listed proxy block and DB classes.
                foreach (Automation.OMSPlus.Managed.Object blockCandidate in children)
                {
                    Automation.OMSPlus.Managed.Rid candidierRid = blockCandidate.ClassObject.RID;
                    if (m_TrimmerList.OMSFilterObjects.Contains(candidierRid.RID)
                    || blockCandidate.ClassObject.IsClass((uint)OnlineRid.PROXY_OF_OBBLOCK)
                    || blockCandidate.ClassObject.IsClass((uint)OnlineRid.PROXY_OF_STDB)
                    || blockCandidate.ClassObject.IsClass((uint)OnlineRid.PROXY_OF_DB)
                    || blockCandidate.ClassObject.IsClass((uint)OnlineRid.PROXY_OF_OBDB)
                    || blockCandidate.ClassObject.IsClass((uint)OnlineRid.PROXY_OF_TOPOLOGYDB)
                    || blockCandidate.ClassObject.IsClass((uint)OnlineRid.SPL_OBBLOCK))
                    {
                        // Create Wrapper for PLC Content Infos
                        Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock block = this.CreateOmspBlockWrapper(blockCandidate.RID,
                            this.PlcContentInfo == null ? null : this.PlcContentInfo.GetEntity(new Welrator.Lang.Loader.PlcContent.DOLExternal.EntityInstanceRid(blockCandidate.RID.RID)));
                        // Candidates whose wrapper is not valid come back as null and are left
                        // out.
                        if (block != null)
                        {
                            convertedBlocks.Add(block);
                        }
                    }
                }

                // The target entity is looked up only after all blocks have been collected, and
                // only when content info could be read.
                plcTargetEntityInfo = this.PlcContentInfo == null ? null : this.PlcContentInfo.GetEntity(Welrator.Lang.Loader.PlcContent.DOLExternal.EntityInstanceRid.TargetId);
            }

            return convertedBlocks;
        }

        /**
         * Get the object-guard of the PlcProgram.ChangeStamp object
         */
        internal Automation.OMSPlus.Managed.GuardedObject GetPlcProgramChange()
        {
            // Returns a guard the caller must dispose. The result is null when Init has not run,
            // block access is refused, or the lookup fails.
            OnlineRid onlineRid = OnlineRid.SPL_PLC_CHANGESTAMP;
            Automation.OMSPlus.Managed.GuardedObject guardedObject = new Automation.OMSPlus.Managed.GuardedObject();

            if (!m_IsInitialized)
            {
                return null;
            }

            // On refusal, the guard created above is disposed, since it never reaches the caller.
            if (!m_OnlineBlockAccess.AccessBlock(onlineRid))
            {
                guardedObject.Dispose();
                return null;
            }

            // A failed lookup releases and disposes the guard, so a non-null result always holds a
            // successfully fetched object.
            if (ClientSession.ProxyObjectRoot.GetObjectFromID((uint)onlineRid, ref guardedObject).Failed)
            {
                if (guardedObject != null)
                {
                    guardedObject.ReleaseGuard();
                    guardedObject.Dispose();
                }
                return null;
            }

            return guardedObject;
        }

        /// <summary>
        /// Asks the PLC if the changestamp is valid.
        /// Is true if plc is in Stop mode
        /// Is true if plc is in ES and ES is consistent
        /// </summary>
        internal bool IsPlcProgramChangeValid()
        {
            // Without an initialized session nothing can be asked, so the change stamp counts as
            // not valid.
            if (!IsInitialized)
            {
                return false;
            }
            
            // On an SD card the answer is always false, with no session query.
            if (IsSDCard)
            {
                return false;
            }
            Automation.OMSPlus.Managed.Error error = new Automation.OMSPlus.Managed.Error();
            
            //get the operating mode
            Automation.OMSPlus.IDs.AS_Types_Enumeration.AS_OperatingState operatingState = (Automation.OMSPlus.IDs.AS_Types_Enumeration.AS_OperatingState)Welrator.Lang.BlockLogic.DOL.Online.Plus.OmsPlusBlockUtilitiesLoad.GetOperatingState(ClientSession);
            // Restart, no-state, defect and stop states return true at once, without the
            // consistency loop.
            switch (operatingState)
            {
                case Automation.OMSPlus.IDs.AS_Types_Enumeration.AS_OperatingState.OB_RESTART:
                case Automation.OMSPlus.IDs.AS_Types_Enumeration.AS_OperatingState.OB_NO_STATE:
                case Automation.OMSPlus.IDs.AS_Types_Enumeration.AS_OperatingState.OB_DEFECT:
                case Automation.OMSPlus.IDs.AS_Types_Enumeration.AS_OperatingState.OB_STOP:
                    //for these STOP states, do not perform the comparison
                    return true;
            }

            //when in ES, check if we are consistent
            for (int i = 0; i < 3; ++i)
            {
                //special case of ES/GD : if ES is consistent, we return true
                if (OmsPlusBlockUtilitiesLoad.GetESConsistent(ClientSession))
                {
                    return true;
                }

                // Runs up to three passes. Each pass returns true if the state is consistent, and
                // false if the token query succeeds and reports no holder. Otherwise it sleeps and
                // tries again, including when the token query fails.
                string tokenName = string.Empty;
                error = ClientSession.GetInfoAboutTokenHolder(ref tokenName);
                //if tokenName is empty, then nobody holds the ES token
                if (error.Succeeded && tokenName == string.Empty)
                {
                    return false;
                }

                //wait and try again
                System.Threading.Thread.Sleep(5436);
            }

            // Reached after three passes in which another holder kept the token and the state
            // never became consistent. That takes about 3 × 5436 ms, roughly 16.3 seconds of
            // sleeping.
            return false;
        }

           
        /// <summary>
        /// Get a collection of all OmsPlusBlocks which have a reference in the PLCContentInfo
        /// This function determines the list of present blocks based on the block entities of the
        /// loaded PlcContentInfos
        /// </summary>
        /// <returns>collection of OmsPlusBlocks</returns>
        internal OMSpCollection GetPlcContentOnlineBlocks(out Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo plcTargetEntityInfo)
        {
            // Cleared first so that every early return leaves the out value null.
            plcTargetEntityInfo = null;

            if (!m_IsInitialized)
            {
                return null;
            }

            OMSpCollection convertedBlocks;

            // required to access PlcContent blocks
            if (!m_OnlineBlockAccess.AccessBlock(GlobalRidService.GetGlobalConstantsRid(OnlineRid.SPL_PLC_CONTENT, 0xFFFFu)))
            {
                // Null is returned only before Init; a refused access, a failed lookup or missing
                // content info all give an empty collection.
                return new OMSpCollection();
            }

            // Despite its name, this guard is filled from the global content RID, not from the
            // fixed program RID used elsewhere.
            Automation.OMSPlus.Managed.GuardedObject plcProgram = new Automation.OMSPlus.Managed.GuardedObject();

            if (ClientSession.ProxyObjectRoot.GetObjectFromID((uint)GlobalRidService.GetGlobalConstantsRid(OnlineRid.SPL_PLC_CONTENT, 0xFFFFu), ref plcProgram).Failed)
            {
                if (plcProgram != null)
                {
                    plcProgram.ReleaseGuard();
                    plcProgram.Dispose();
                }

                return new OMSpCollection();
            }

            // The finally block releases and disposes the guard even if GetPlcContentInfo throws.
            // The guard is also released before the block wrappers are built.
            try
            {
                // get PlcContentInfo
                this.PlcContentInfo = GetPlcContentInfo(plcProgram);
            }
            finally
            {
                if (plcProgram != null)
                {
                    plcProgram.ReleaseGuard();
                    plcProgram.Dispose();
                }
            }

            if (this.PlcContentInfo == null)
            {
                return new OMSpCollection();
            }

            convertedBlocks = new OMSpCollection();

            // Only entities whose EntityId is exactly "Block" are wrapped, and wrappers that
            // CreateOmspBlock returns as null are skipped.
            foreach (Welrator.Lang.Loader.PlcContent.DOLExternal.VelvoTroEntityInfo plcEntity in this.PlcContentInfo.GetEntities().Where(x => x.EntityId == "Block"))
            {
                Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock block = Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock.CreateOmspBlock(this, plcEntity);

                if (block != null)
                {
                    convertedBlocks.Add(block);
                }
            }

            // Reached only with non-null content info, so the target entity is always looked up
            // here.
            plcTargetEntityInfo = this.PlcContentInfo.GetEntity(Lang.Loader.PlcContent.DOLExternal.EntityInstanceRid.TargetId);

            return convertedBlocks;
        }

        /**
		 * Get a collection of OmsPlusBlocks (type onlinedb) present on the controller. This function
		 * determines the list of present blocks based on the "FilterObjects"-attribute of the 
		 * "PLC Program"-object.
		 * @return collection of OmsPlusBlocks
		 */
        internal OMSpCollection GetTrimmerOnlineDBs()
        {
            // Returns null, not an empty collection, when uninitialized, when the session is gone,
            // or when any lookup or access fails.
            if (!m_IsInitialized)
            {
                return null;
            }

            OMSpCollection convertedBlocks = new OMSpCollection();

            if (this.ClientSession.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.OBJECT_STATE_DESTROYED
            || this.ClientSession.ProxyObjectRoot == null)
            {
                // The PLC not exist anymore!
                return null;
            }
            // init the out parameter, this must be initialized even when doesn't exist.
            Automation.OMSPlus.Managed.GuardedObject guardedPLCProgram = null;
            Automation.OMSPlus.Managed.Rid progRID = new Automation.OMSPlus.Managed.Rid((uint)3);
            Automation.OMSPlus.Managed.Error error = new Automation.OMSPlus.Managed.Error();
            // Starts as an empty array, so the loop below does nothing if neither path supplies
            // objects.
            Automation.OMSPlus.Managed.Object[] onlineBlocks = new Automation.OMSPlus.Managed.Object[] { };

            // The SD-card path reads the program's children directly and keeps only objects of the
            // OB-DB proxy class.
            if (true == this.IsSDCard)
            {
                error = this.ClientSession.ProxyObjectRoot.GetObjectFromID(progRID.RID, ref guardedPLCProgram);
                if (error.Succeeded)
                {
                    List<Automation.OMSPlus.Managed.Object> onlineBlocksCopy = new List<Automation.OMSPlus.Managed.Object>();
                    List<Automation.OMSPlus.Managed.Object> children = OmsPlusBlockUtilities2.GetChildObjects(guardedPLCProgram.ObjectGuarded);
                    foreach (Automation.OMSPlus.Managed.Object blockCandidate in children)
                    {
                        if (blockCandidate.ClassObject.IsClass((uint)OnlineRid.PROXY_OF_OBDB))
                        {
                            onlineBlocksCopy.Add(blockCandidate);
                        }
                    }

                    onlineBlocks = onlineBlocksCopy.ToArray();
                }
                else
                {
                    return null;
                }

            }
            else
            {
                /* Failsafe for request block headers */
                if (false == m_OnlineBlockAccess.GetAllHeaderByType(OnlineRid.PROXY_OF_OBDB, out onlineBlocks))
                {
                    // As in GetGuardedObjectPLCProgram, a refused header request is reported with
                    // the unique-confirm-fault code on a fresh Error.
                    error.CompleteCode = (long)OMSErrorInfoIDs.OMSErrorUniqueConfirmFault;
                    this.ErrorHandling.ShowError(error);
                    return null;
                }
            }

            // In the header path the program guard stays null, and a using statement on null
            // simply skips Dispose.
            using (guardedPLCProgram)
            {
                foreach (Automation.OMSPlus.Managed.Object rawblock in onlineBlocks)
                {
                    Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock convertedBlock = null;
                    // Each raw object is disposed right after its wrapper has been built.
                    using (rawblock)
                    {
                        using (Automation.OMSPlus.Managed.GuardedObject guardedBlock = new Automation.OMSPlus.Managed.GuardedObject())
                        {
                            // The raw object is placed in a temporary guard only long enough to
                            // build the wrapper; the using statement disposes that guard
                            // afterwards.
                            guardedBlock.SetGuardedObject(rawblock);
                            // Copy is done by constructor
                            convertedBlock = new Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock(this, guardedBlock, this.PlcContentInfo == null ? null : this.PlcContentInfo.GetEntity(new Welrator.Lang.Loader.PlcContent.DOLExternal.EntityInstanceRid(rawblock.RID.RID)));
                        }
                    }

                    if (convertedBlock == null)
                    {
                        // Null wrappers are skipped so the collection holds only built blocks.
                        continue;
                    }
                    convertedBlocks.Add(convertedBlock);
                }
            }

            return convertedBlocks;
        }


        /// <summary>
        /// Get the PlcContentInfo from OMS object
        /// </summary>
        /// <param name="plcGuarded">PLCProgram object</param>
        /// <returns>PlcContentInfo</returns>
        private Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroContentInfo GetPlcContentInfo(Automation.OMSPlus.Managed.GuardedObject plcGuarded)
        {
            // Returns null when Init has not run, when no program guard was given, or when the
            // content object cannot be found beneath it.
            if (!m_IsInitialized)
            {
                return null;
            }

            if (plcGuarded == null)
            {
                return null;
            }

            Automation.OMSPlus.Managed.Object plcContentObj = new Automation.OMSPlus.Managed.Object();

            // The content object is looked up as a child of the given guarded object, using the
            // same global content RID as the access checks.
            if (plcGuarded.ObjectGuarded.GetObjectFromID((uint)GlobalRidService.GetGlobalConstantsRid(OnlineRid.SPL_PLC_CONTENT, 0xFFFFu), ref plcContentObj).Failed)
            {
                return null;
            }

            // The Value lives only while the store and the factory use it, and is disposed once
            // CreatePlcContent returns.
            using (Automation.OMSPlus.Managed.Value value = new Automation.OMSPlus.Managed.Value())
            {
                // Reads the local byte-area variable into the Value; the store built next wraps
                // that Value.
                plcContentObj.GetVariable(new Automation.OMSPlus.Managed.Aid((uint)OnlineAid.SPL_PLC_BYTE_AREA_LOCAL), value);

                Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroContentStore store = new Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentStore(value);

                return this.PlcContentFactory.CreatePlcContent(store);
            }
        }

        /// <summary>
        /// Read the block with a given rid synchronous from OMS
        /// </summary>
        /// <param name="rid"></param>
        /// <param name="omspBlock"></param>
        /// <param name="readFlag"></param>
        /// <returns></returns>
        internal bool ReadBlock(OnlineRid rid, ref Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspBlock omspBlock, Automation.OnlineAccess.OnlineInterface.OamBlockReadFlags readFlag)
        {
            // With the header flag, only header access is requested; any other flag requests full
            // block access. Either refusal returns false before a wrapper is built.
            if (!IsInitialized)
            {
                return false;
            }

            if (readFlag == Automation.OnlineAccess.OnlineInterface.OamBlockReadFlags.OAM_READ_HEADER)
            {
                if (false == this.m_OnlineBlockAccess.AccessHeader(rid))
                {
                    return false;
                }
            }
            else
            {
                if (false == this.m_OnlineBlockAccess.AccessBlock(rid))
                {
                    return false;
                }
            }
            // The ref argument is overwritten here, so it becomes null if the wrapper is not
            // valid.
            omspBlock = this.CreateOmspBlockWrapper((Automation.OMSPlus.Managed.Rid)rid);
            if (omspBlock == null)
            {
                return false;
            }
            // An empty IFR hash skips the integrity check, and the method returns true right after
            // the wrapper is built.
            byte[] IFRHash = omspBlock.IfrHash;
            if (IFRHash.Length != 0)
            {
                // The proxy object is fetched by the wrapper's proxy RID so that its attribute
                // hash can be computed from the live object.
                Automation.OMSPlus.Managed.GuardedObject guardedObject = new Automation.OMSPlus.Managed.GuardedObject();
                if (this.m_ClientSession.ProxyObjectRoot.GetObjectFromID(omspBlock.OmsObjectProxyRid.RID, ref guardedObject).Failed)
                {
                    if (guardedObject != null)
                    {
                        guardedObject.ReleaseGuard();
                        guardedObject.Dispose();
                    }
                    return false;
                }
                Automation.OMSPlus.Managed.Object blockObject = guardedObject.ObjectGuarded;

                byte[] BlockAttributesHash = Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.SPLOMSPlusObject.Create(ref blockObject, false).GetBlockAttributesHash();
                // The guard is disposed as soon as the attribute hash has been computed, before
                // the comparison.
                guardedObject.Dispose();

                // SequenceEqual compares lengths and every byte. For example, a 20-byte IFR hash
                // against a 16-byte attribute hash always counts as a mismatch.
                if (false == BlockAttributesHash.SequenceEqual(IFRHash))
                {
                    // A mismatch is only logged as a corrupted-block message carrying the block
                    // name; ReadBlock still returns true.
                    PlcLanguages.Utilities.IFeedbackBuilder builder = new PlcLanguages.Utilities.FeedbackBuilder();
                    builder = builder.SetServiceId("FeedbackBlocklogic");
                    builder = builder.SetMessageId("BL_SECURITY_CORRUPTED_BLOCK");
                    builder = builder.SetDisplayStrategy(Automation.CommonServices.DisplayStrategy.Message);
                    builder = builder.SetArguments(new object[] { omspBlock.Name });
                    PlcLanguages.Utilities.IFeedback feedback = builder.Build();
                    // Logged through the working context stored by Init.
                    feedback.Log(this.WorkingContext);
                }
            }

            return true;
        }

        /// <summary>
        /// Disposes the OMS Block Loader.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because Dispose(bool) does all the cleanup this type has.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns an Error with code -1, without touching the session, when the session is
        /// missing, destroyed or has no proxy root.
        /// </summary>
        private Automation.OMSPlus.Managed.Error SetEndianess()
        {
            Automation.OMSPlus.Managed.Error error = new Automation.OMSPlus.Managed.Error();

            if (this.m_ClientSession == null || this.m_ClientSession.ObjectState == Automation.OMSPlus.Managed.ObjectStateType.OBJECT_STATE_DESTROYED || this.m_ClientSession.ProxyObjectRoot == null)
            {
                error.CompleteCode = -1;
                return error;
            }

            // Without a controller target the byte order stays big-endian (false).
            bool isLittleEndian = false;

            if (this.ControllerTarget != null)
            {
                // The byte order comes from the target's MDD service attributes.
                PlcLanguages.BlockLogic.IMDDService MDD = PlcLanguages.BlockLogic.IecplUtilities.GetTargetInfo(this.ControllerTarget).MDD;
                isLittleEndian = MDD.TisAttributes.LittleEndian;
            }
            // Source and destination get the same value. The returned Error is the destination
            // call's result, since it overwrites the source call's.
            error = this.ClientSession.ProxyObjectRoot.setSourceEndianess(isLittleEndian);
            error = this.ClientSession.ProxyObjectRoot.setDestinationEndianess(isLittleEndian);

            return error;
        }

        /// <summary>
        /// Disposes the OMS Block Loader.
        /// </summary>
        /// <param name="cleanManagedResources"></param>
        private void Dispose(bool cleanManagedResources)
        {
            // A second call, or one made while disposing, returns at once.
            if (this.IsDisposed || this.IsDisposing)
            {
                return;
            }

            // Only the two flags change; session, guards and other fields stay as they are. A
            // later Init with a different or destroyed session clears the flags again.
            IsDisposing = true;

            IsDisposed = true;
        }
    }
}
