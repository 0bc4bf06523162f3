/*
 * Decides whether debugger actions on failsafe operands may go ahead. Each check returns null to
 * allow the action, or a message cell built and logged through the debug utilities to refuse it or
 * warn. Modify requests are routed by address kind. Global accesses are looked up as data blocks
 * on the online CPU and judged by failsafe block type. Non-local simple accesses are judged by the
 * safety mode state. Job types and TIS ids are turned into modes through the MapTisOrderToMode
 * table, with a fixed default when the key is missing.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PlcLanguagesInterface.SdkCommon.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.DebugService;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class DebugKnowHow : FailsafeKnowHow, IDebugKnowHow
    {
        #region Private Members

        /// <summary>
        /// Every refusal or warning in this class is produced through this object, always naming
        /// "FeedbackFDebugService" as the source.
        /// </summary>
        private readonly IFDebugUtilities m_FDebugUtilities;
        /// <summary>
        /// Used only in the instance-DB special case, to fetch the library descriptor of F_ACK_OP
        /// whose signature the DB checksum must match.
        /// </summary>
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;

        #endregion Private Members

        #region Construction

        /// <exception cref="System.ArgumentNullException"> <paramref name="failsafeKnowHowFactory" /> is null. </exception>
        /// <exception cref="System.ArgumentNullException"> <paramref name="fDebugUtilities" /> is null. </exception>
        /// <exception cref="System.ArgumentNullException"> <paramref name="feedbackService" /> is null. </exception>
        internal DebugKnowHow
            (
            IFOnlineDlc fOnlineDlc,
            IClassifier classifier,
            IFailsafeObjectFactory failsafeObjectFactory,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFDebugUtilities fDebugUtilities,
            IFeedbackService feedbackService
            )
            : base(fOnlineDlc, classifier, failsafeObjectFactory)
        {
            // All three checks run after the base constructor has taken its own arguments.
            // feedbackService is validated here but not stored.
            if (failsafeKnowHowFactory == null)
            {
                throw new ArgumentNullException("failsafeKnowHowFactory");
            }
            if (fDebugUtilities == null)
            {
                throw new ArgumentNullException("fDebugUtilities");
            }
            if (feedbackService == null)
            {
                throw new ArgumentNullException("feedbackService");
            }

            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            m_FDebugUtilities = fDebugUtilities;
        }

        #endregion Construction

        #region IDebugKnowHow Members

        /// <summary>
        /// Looks up the job type's enum name in the table and casts the mapped integer to
        /// CanJobResult, so the table's values must line up with that enum's numbers. A name
        /// missing from the table yields TEST.
        /// </summary>
        public CanJobResult CheckIfJobTypeIsPossible(JobType type)
        {
            CanJobResult result = CanJobResult.TEST;

            int mode;
            if (MKnowHowDataSet.MapTisOrderToMode.TryGetValue(type.ToString(), out mode))
            {
                result = (CanJobResult)mode;
            }

            return result;
        }

        /// <summary>
        /// Always returns null, so enabling outputs is never objected to here.
        /// </summary>
        public IMessageCell CheckFOperandForEnableOutputs()
        {
            IMessageCell result = null;
            return result;
        }

        #endregion

        /// <summary>
        /// Checks run in order: service present, data block found online by DB number, block logic
        /// obtained, then a decision by failsafe block type. Any of the first three failing yields
        /// the internal debug error.
        /// </summary>
        private IMessageCell CheckGlobalOperand(IBlockService blockService, IGlobalAccess globalOperand, ICoreObject onlineCpu, SafetyModeState state)
        {
            if (blockService == null)
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }
            // Only the first block returned for this DB number is considered.
            ICoreObject onlineBlockCore = blockService.FindBlockByAddress(onlineCpu, BlockClass.DATABLOCK, globalOperand.DBNumber)[0];

            if (onlineBlockCore == null)
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            IBlock onlineBlock = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(onlineBlockCore) as IBlock;

            if (onlineBlock == null)
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            // The type is obtained through the IFailsafeKnowHow view of this object, so the
            // implementation inherited from the base class decides the classification.
            FailsafeBlockType type = ((IFailsafeKnowHow)this).GetS7FBlkType(onlineBlockCore);
            switch (type)
            {
                case FailsafeBlockType.F_GLOBDB:
                    {
                        // The bit offset is divided by 8 with integer division, so any offset from
                        // 256 to 263 gives 32 and is allowed. For example, 264 gives 33 and is
                        // refused. Every other address in this block type is refused.
                        if (globalOperand.AbsOffset / 8 != 32)
                        {
                            return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_MODIFYING_OF_GLOBDB_FORBIDDEN", null, true, "FeedbackFDebugService");
                        }
                        return null;
                    }
                case FailsafeBlockType.F_OB:
                case FailsafeBlockType.F_FC:
                case FailsafeBlockType.F_STARTUP:
                case FailsafeBlockType.F_CTRLDB:
                case FailsafeBlockType.F_USERDB:
                case FailsafeBlockType.F_SRVDCDCL:
                case FailsafeBlockType.F_SYSRTG:
                case FailsafeBlockType.F_USRPLCBLK:
                case FailsafeBlockType.F_USRRTGBLK:
                case FailsafeBlockType.S7_1200_F_OB:
                case FailsafeBlockType.S7_1200_F_FB:
                case FailsafeBlockType.S7_1200_F_DB:
                    {
                        // The block type's enum name becomes the message argument, so the user
                        // sees which kind of block blocked the change.
                        string[] args = { type.ToString() };
                        return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_MODIFYING_BLOCK_NOT_ALLOWED", args, true, "FeedbackFDebugService");
                    }
                case FailsafeBlockType.F_LIB_FC:
                case FailsafeBlockType.F_LIB_FB:
                case FailsafeBlockType.F_LIB_DB:
                    {
                        // A library block is refused with a warning when its DB number is one of
                        // the CTRL1 instance DBs of the CPU. Otherwise it is allowed only in STOP.
                        IList<int> rthDbs = GetRtgDbNumbers(onlineCpu);
                        if ((rthDbs.Count > 0) && rthDbs.Contains(globalOperand.DBNumber))
                        {
                            string[] args = { IecplUtilities.GetAbsoluteName(onlineBlock) };
                            return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_MODIFYING_NOT_ALLOWED", args, true, "FeedbackFDebugService");
                        }
                        else
                        {
                            // Any state other than STOP, including run states, gets the
                            // safety-mode-active warning.
                            if (state == SafetyModeState.STOP)//Stop Mode
                            {
                                return null;
                            }
                            else
                            {
                                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_SAFETY_MODE_ACTIVE", null, true, "FeedbackFDebugService");
                            }
                        }
                    }
                case FailsafeBlockType.F_USER_IDB:
                    {
                        // Instance DBs with an empty or null family header are allowed outright.
                        // Those with a family are allowed only when they pass the F_ACK_OP special
                        // case.
                        if (!string.IsNullOrEmpty(onlineBlock.Header.Family))
                        {
                            if (!CheckSpecialCaseForUserIdb(blockService, onlineBlock, onlineCpu, globalOperand))
                            {
                                string[] args = { IecplUtilities.GetAbsoluteName(onlineBlock) };
                                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_MODIFYING_NOT_ALLOWED", args, true, "FeedbackFDebugService");
                            }
                        }
                        return null;
                    }
                // Any block type not listed above is refused in the same way as the explicit
                // forbidden types.
                default:
                    {
                        string[] args = { type.ToString() };
                        return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_MODIFYING_BLOCK_NOT_ALLOWED", args, true, "FeedbackFDebugService");
                    }
            }
        }

        /// <summary>
        /// Collects the Number of each CTRL1 instance DB that the failsafe online service finds for
        /// the controller with the PROGRAM filter. An empty list means no library DB is excluded on
        /// these grounds.
        /// </summary>
        private IList<int> GetRtgDbNumbers(ICoreObject controllerTarget)
        {
            List<IFOnlineCtrl1Idb> ctrl1IDBList = GetFailsafeOnlineService(controllerTarget).FindAllCtrl1Idbs(AttributesFilter.PROGRAM);
            IList<int> listOfCntrlDbs = new List<int>();

            foreach (IFOnlineCtrl1Idb ctrl1IDB in ctrl1IDBList)
            {
                listOfCntrlDbs.Add(ctrl1IDB.Number);
            }
            return listOfCntrlDbs;
        }

        /// <summary>
        /// Returns true only when all of these hold: the block is an array DB; its element FB is
        /// found online; the DB and FB interface timestamps are equal; the FB is named F_ACK_OP;
        /// the operand is a byte at offset 0; and the DB checksum equals the library signature. Any
        /// failure returns false, which makes the caller warn.
        /// </summary>
        private bool CheckSpecialCaseForUserIdb(IBlockService blockService, IBlock block, ICoreObject onlineTarget, IGlobalAccess operand)
        {
            IDataBlock db = block as IDataBlock;

            if (db == null || db.DatablockType.Type != DatablockType.ARRAY)
            {
                return false;
            }

            // The array's element type number is used as a function block number for the online
            // lookup below.
            int idbNumber = db.DatablockType.OfType.Number;
            DateTime idbInterfaceTimestamp = block.TimeStamps.InterfaceModified;

            ICoreObject onlineFbCore = blockService.FindBlockByAddress(onlineTarget, BlockClass.FUNCTIONBLOCK, idbNumber)[0];
            IBlock onlineFb = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(onlineFbCore) as IBlock;
            if (onlineFb == null)
            {
                return false;
            }
            DateTime fbInterfaceTimestamp = onlineFb.TimeStamps.InterfaceModified;

            string name = onlineFb.Header.HeaderName;
            // Stays 0 when the binary offers no checksum, so the comparison then uses 0.
            int idbCheckSum = 0;
            string sChecksum = GetChecksum(block.LoadableBinary);
            if (sChecksum != null)
            {
                // A checksum that fails to convert rejects the special case instead of throwing.
                // For example, "123" gives 123, while "12a" raises FormatException and the method
                // returns false.
                try
                {
                    idbCheckSum = Convert.ToInt32(sChecksum);
                }
                catch (InvalidCastException)
                {
                    return false;
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            // The expected value is BlockSignatureWithF of the F_ACK_OP descriptor from the
            // library authored "Safety".
            IFailsafeLibBlkDescr descr = m_FailsafeKnowHowFactory.LibraryKnowHow.GetFLibDescrByAuthor("Safety").GetFLibBlkDescrByName("F_ACK_OP");
            // The timestamps must match exactly under DateTime.Equals, so any tick difference
            // between the DB and FB interface times rejects the case.
            if (idbInterfaceTimestamp.Equals(fbInterfaceTimestamp) && name.Equals("F_ACK_OP") &&
                operand.Width == OperandWidth.BYTE && operand.AbsOffset == 0 && idbCheckSum == descr.Signatures.BlockSignatureWithF)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries ILoadableBinary first, then IPlusLoadableBinary, and returns the first checksum
        /// found. A binary of neither kind, or a null binary, gives null.
        /// </summary>
        private string GetChecksum(IBaseLoadableBinary baseBinary)
        {
            ILoadableBinary loadableBinary = baseBinary as ILoadableBinary;
            if (loadableBinary is ILoadableBinary)
            {
                return loadableBinary.Checksum;
            }
            else
            {
                IPlusLoadableBinary loadableBinary2 = baseBinary as IPlusLoadableBinary;
                if (loadableBinary2 is IPlusLoadableBinary)
                {
                    return loadableBinary2.Checksum;
                }
                return null;
            }
        }

        /// <summary>
        /// Handles non-local simple operands. The replace list must exist with first-dimension
        /// length NumberOfSimParameters before any state is considered; otherwise it reports an
        /// internal error.
        /// </summary>
        private IMessageCell CheckSimpleOperand(ICoreObject onlineTarget, TriggerMode mode, SafetyModeState state, IFailsafeEntry debugEntry)
        {
            if ((debugEntry.ReplaceList == null) || (debugEntry.ReplaceList.GetLength(0) != DebugConstants.NumberOfSimParameters))
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            // RUN is answered before the offline lookup, so in RUN the offline object is never
            // consulted.
            if (state == SafetyModeState.RUN)
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_CPU_IS_CURRENTLY_IN_STOP", null, true, "FeedbackFDebugService");
            }

            // The online target must have an offline counterpart; without one the check reports an
            // internal error.
            if (m_FOnlineDlc.GetOfflineObject(onlineTarget) == null)
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }
            // Only STOP allows the modify. Any other state that got this far receives the
            // safety-mode-active warning.
            if (state == SafetyModeState.STOP)//Stop Mode
            {
                return null;
            }

            return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_SAFETY_MODE_ACTIVE", null, true, "FeedbackFDebugService");
        }

        #region IFDebug Methods

        /// <exception cref="ArgumentNullException"> <paramref name="debugEntry"/> or <paramref name="currentStatus"/> is null. </exception>
        public IMessageCell CheckFOperandForModify(IBlockService blockService, IFailsafeEntry debugEntry, CurrentDebugStatus currentStatus)
        {
            // Both arguments are validated before the address is inspected.
            if (debugEntry == null)
            {
                throw new ArgumentNullException("debugEntry");
            }
            if (currentStatus == null)
            {
                throw new ArgumentNullException("currentStatus");
            }

            // If an address satisfies both interfaces, the global path wins because it is tested
            // first below.
            ISimpleAccess asSimpleAccess = debugEntry.Address as ISimpleAccess;
            IGlobalAccess asGlobalAccess = debugEntry.Address as IGlobalAccess;

            // An address of neither kind is refused with its text as the message argument.
            if (asSimpleAccess == null && asGlobalAccess == null)
            {
                string[] args = { debugEntry.Address.ToString() };
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_MODIFYING_NOT_ALLOWED", args, true, "FeedbackFDebugService");
            }

            if (asGlobalAccess != null)
            {
                // blockService is passed on unchecked. CheckGlobalOperand reports a null service
                // as an internal debug error.
                return CheckGlobalOperand(blockService, asGlobalAccess, currentStatus.OnlineCpu, currentStatus.SafetyModeState);
            }
            else
            {
                // Local operands are left out
                if (asSimpleAccess.Range == OperandRange.LOCAL)
                {
                    return null;
                }
                // TriggerMode is passed along as well, though the decision in CheckSimpleOperand
                // rests on the replace list, RUN/STOP state and offline lookup.
                return CheckSimpleOperand(currentStatus.OnlineCpu, currentStatus.TriggerMode, currentStatus.SafetyModeState, debugEntry);
            }
        }

        /// <exception cref="ArgumentNullException"> <paramref name="currentStatus"/> is null. </exception>
        public IMessageCell CheckFOperandForBreakpoint(CurrentDebugStatus currentStatus)
        {
            if (currentStatus == null)
            {
                throw new ArgumentNullException("currentStatus");
            }

            // Only this one safety mode state blocks breakpoints. Unlike the other checks here,
            // the message is requested with false as the third argument.
            if (currentStatus.SafetyModeState == SafetyModeState.RUNWITHOUTFOUTPUTSANDSTATIONCHECK)
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_SAFETY_MODE_ACTIVE", null, false, "FeedbackFDebugService");
            }
            return null;
        }

        /// <exception cref="ArgumentNullException"> <paramref name="currentStatus"/> is null. </exception>
        public IMessageCell CheckFOperandForCondition(CurrentDebugStatus currentStatus)
        {
            if (currentStatus == null)
            {
                throw new ArgumentNullException("currentStatus");
            }

            // Only PERMISSION_TO_WRITE and PERMISSION_TO_CHANGE allow a condition. Any other level
            // is reported as an internal debug error, with the level's enum name as argument.
            if (currentStatus.ProtectionLevel == NeededProtectionLevel.PERMISSION_TO_WRITE
               || currentStatus.ProtectionLevel == NeededProtectionLevel.PERMISSION_TO_CHANGE)
            {
                return null;
            }
            string[] args = { currentStatus.ProtectionLevel.ToString() };
            return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", args, true, "FeedbackFDebugService");
        }

        /// <summary>
        /// Forcing is refused unconditionally, whatever the state or operand.
        /// </summary>
        public IMessageCell CheckFOperandForForce()
        {
            return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_FORCE_NOT_ALLOWED", null, true, "FeedbackFDebugService");
        }

        /// <summary>
        /// Always null, so stopping is never objected to here.
        /// </summary>
        public IMessageCell CheckFOperandForStop()
        {
            IMessageCell result = null;
            return result;
        }

        /// <summary>
        /// Uses the same table as CheckIfJobTypeIsPossible but keys it by the raw id string. An id
        /// missing from the table gives NOTEST. Otherwise the mapped integer is cast to
        /// FCompTISMode.
        /// </summary>
        public FCompTISMode GetTISMode(string tisId)
        {
            FCompTISMode result = FCompTISMode.NOTEST;

            int mode;
            if (MKnowHowDataSet.MapTisOrderToMode.TryGetValue(tisId, out mode))
            {
                result = (FCompTISMode)mode;
            }

            return result;
        }
        #endregion IFDebug Methods
    }
}
