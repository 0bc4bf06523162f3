using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    /// <summary>
    /// Resets F-modules by installing a single modify job that writes FALSE into an instance DB bit
    /// of each module.
    /// </summary>
    internal class FDebugJobResetter : IFDebugJobResetter
    {
        #region Private fields
        private readonly IBlockService m_BlockService;
        private readonly IIdentDepository m_IdentDepository;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly Func<ICoreObject, IDebugService> m_DebugServiceResolve;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly ICoreObject m_OnlineTarget;     
        #endregion

        #region Internal constructor
        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="blockService"> The BlockService from IBlockService interface.</param>
        /// <param name="identDepository"> The identDepository from IIdentDepository interface.</param>
        /// <param name="fOnlineDlc">The FOnlineDlc.</param>
        /// <param name="debugServiceResolve">The debug service implementation.</param>
        /// <param name="failsafeKnowHowFactory">The knowhow factory</param>
        /// <param name="onlineTarget">The online target</param>
        internal FDebugJobResetter(IBlockService blockService, IIdentDepository identDepository, IFOnlineDlc fOnlineDlc, Func<ICoreObject, IDebugService> debugServiceResolve,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, ICoreObject onlineTarget)
        {
            if (blockService == null)
                throw new ArgumentNullException("blockService");
            if (identDepository == null)
                throw new ArgumentNullException("identDepository");
            if (fOnlineDlc == null)
                throw new ArgumentNullException("fOnlineDlc");
            if (debugServiceResolve == null)
                throw new ArgumentNullException("debugServiceResolve");
            if (failsafeKnowHowFactory == null)
                throw new ArgumentNullException("failsafeKnowHowFactory");
            if (onlineTarget == null)
                throw new ArgumentNullException("onlineTarget");

            m_BlockService = blockService;
            m_IdentDepository = identDepository;
            m_FOnlineDlc = fOnlineDlc;
            m_DebugServiceResolve = debugServiceResolve;
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            m_OnlineTarget = onlineTarget;

        }
        #endregion Internal constructor

        #region Methods
        /// <summary>
        /// Start a debug job that opens the F-Destination and resets the related F-module.
        /// </summary>
        /// <param name="failsafeEntries">Peripheral addresses with appropriate values.</param>
        public void ResetFailsafeJobType(IEnumerable<IFailsafeEntry> failsafeEntries)
        {
            //Preconditions
            if (failsafeEntries == null)
                throw new ArgumentNullException("failsafeEntries");
            // ReSharper disable once PossibleNullReferenceException
            var offlineTarget = m_FOnlineDlc.GetOfflineObject(m_OnlineTarget);
            // The debug service is resolved for the offline object but asked for the device of the
            // online target.
            var debugDevice = m_DebugServiceResolve(offlineTarget).GetDevice(m_OnlineTarget);
            if (debugDevice == null)
                throw new InvalidOperationException("debugDevice must be not NULL");

            // If the job is not an IDebugModifyJob, every entry is skipped and nothing is
            // installed.
            var debugModifyJob = debugDevice.CreateJob(JobType.Modify) as IDebugModifyJob;

            // Ident deposits made below must happen while offlineTarget is registered. The
            // registration ends when this block exits.
            using (m_IdentDepository.Register(offlineTarget)) // ReSharper disable once PossibleNullReferenceException
            {
                // The job is installed only if at least one entry was appended.
                bool isJobTriggered = false; // Is set to true if every predecessor check succeeds.
                //Get the addressModuleKnowhow
                var fOnlineService = m_FOnlineDlc.GetOrCreateFailsafeOnlineService(m_OnlineTarget);
                var addrModuleKnowhow = m_FailsafeKnowHowFactory.GetAddressModuleKnowHow(m_OnlineTarget, fOnlineService);
                // Entries with no module info, no replace list, no instance DB or no
                // business-logic data block are silently skipped.
                foreach (var failsafeEntry in failsafeEntries) // Append all entries
                {
                    //Get the appropriate ModuleDataInfo for the F-Destination that gets closed by the debugModifyJob.
                    var moduleDataInfo = addrModuleKnowhow.FindBgInfoByPeripherieAddr(m_OnlineTarget, failsafeEntry.Address);
                    // ReSharper disable once PossibleNullReferenceException
                    if (debugModifyJob != null && moduleDataInfo != null && failsafeEntry.ReplaceList != null)
                    {
                        //The DataBlock gets associated with the FModuleIDBNr
                        var dataBlockObjects = m_BlockService.FindBlockByAddress(m_OnlineTarget, BlockClass.blkInstanceDB, moduleDataInfo.IDBNr);
                        // ReSharper disable once AssignNullToNotNullAttribute
                        if (dataBlockObjects == null || dataBlockObjects.Length <= 0) continue;
                        // ReSharper disable once PossibleNullReferenceException
                        var dataBlock = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(dataBlockObjects[0])
                            as IDataBlock;

                        // Only the first block found at the module's IDBNr is used.
                        if (dataBlock == null) continue;

                        //Set the debugModifyJob trigger to immediately and without change over time.
                        const int mode = 0;
                        // The trigger is set again for every entry, but it holds the same values
                        // each time.
                        debugModifyJob.Trigger.Event = TriggerEvent.Now;
// ReSharper disable once SwitchStatementMissingSomeCases
                        debugModifyJob.Trigger.SetMode(TriggerMode.NORMAL, mode);

                        // If no replace-list address has an offset above 0, biggestOperand stays
                        // null and is still passed to CreateDataAddress.
                        IOperand biggestOperand = null;
                        uint biggestAbsOffset = 0;
                        // ReSharper disable once PossibleNullReferenceException
                        //Compare the absolute address of the IOperands to find the biggest one.
                        // ReSharper disable once SimplifyLinqExpression
                        foreach (var elem in failsafeEntry.ReplaceList.Select(t => ((IOperand)t.Address)).Cast<IGlobalAccess>().Where(elem => elem.AbsOffset > biggestAbsOffset))
                        {
                            biggestAbsOffset = elem.AbsOffset;
                            biggestOperand = elem;

                        }

                        var dataAddress = debugDevice.CreateDataAddress(biggestOperand);
                        // ReSharper disable once PossibleNullReferenceException
                        dataAddress.Location = "FDebugResetAddress";

                        //Set the value to the debug job.
                        // bool-type false.
                        // ReSharper disable once PossibleNullReferenceException
                        var initInfo = ((dataBlock).IdentManager).CreateInitInfo();
                        initInfo.DataType = TypeClass.BOOL;
                        initInfo.BoolValue = false;
                        // ReSharper disable once PossibleNullReferenceException
                        var constant = m_IdentDepository.DepositConstant("resetFDebugJob", initInfo, FormatFlags.Default);
                        var value = debugDevice.CreateDebugValue(constant);

                        // Add and run the job.
                        // ReSharper disable once PossibleNullReferenceException
                        ModifyCollision[] collisions;
                        // ReSharper disable once PossibleNullReferenceException
                        if (debugModifyJob.Append(dataAddress, value, out collisions) != AppendJobResult.Success) return;
                        isJobTriggered = true;
                    }
                }
                if (isJobTriggered) debugModifyJob.Install();
            }
        }
        #endregion
    }
}
