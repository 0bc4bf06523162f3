/*
 * Builds the debug write entries that let a simple failsafe input or output operand be overridden
 * through the module's data block on an online target. AppendSimpleOperandDebugEntries first
 * checks its arguments. It then looks up the "F_IO_CGP" block description from the "SafeSys"
 * library and works out the operand's offset inside its module channel from the operand's type
 * class. Finally it asks a debug simple operand from the factory for simulation addresses and
 * constant values, and appends them to the entry in pairs. Failures come back as resource-key
 * strings instead of exceptions, and null means the entries were appended.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    internal class FailsafeDebugClassicWriteAccess : FailsafeDebugWriteAccessBase
    {
        /// <summary>
        /// Used to find the module's data block on the online target by name; it is set once in the
        /// constructor and is never null afterwards.
        /// </summary>
        private readonly IBlockService m_BlockService;

        public FailsafeDebugClassicWriteAccess
        (
            ISafetyModeServiceFactory safetyModeServiceFactory,
            IFOnlineDlc fOnlineDlc,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFailsafeDebugWriteAccessBlFactory debugWriteAccessBlFactory,
            IBlockService blockService
        ) : base(safetyModeServiceFactory, fOnlineDlc, failsafeKnowHowFactory, debugWriteAccessBlFactory)
        {
            // Checked here because only this subclass uses the block service; the base constructor
            // receives the other dependencies.
            if ( blockService == null )
            {
                throw new ArgumentNullException("blockService");
            }
            m_BlockService = blockService;
        }


        /// <summary>
        /// Returns null on success or an error key string; on an error return nothing has been
        /// appended to the entry.
        /// </summary>
        public override string AppendSimpleOperandDebugEntries
        (
            ICoreObject onlineTarget,
            ICoreObject offlineTarget,
            IFailsafeEntry entry,
            IOperand address,
            TriggerMode triggerMode,
            IFailsafeModuledataInfo onlineModuleInfo
        )
        {
            // Each reference argument is checked up front; triggerMode is a value type and is only
            // passed on to CreateConstants.
            if( onlineTarget == null )
            {
                throw new ArgumentNullException("onlineTarget");
            }
            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            if (onlineModuleInfo == null)
            {
                throw new ArgumentNullException("onlineModuleInfo");
            }

            IFailsafeOnlineService service = FOnlineDlc.GetOrCreateFailsafeOnlineService(onlineTarget);
            IAddressModuleKnowHow addressModuleKnowHow = FailsafeKnowHowFactory.GetAddressModuleKnowHow(onlineTarget, service);
            // GetValOnPermOperandAbsAddresses needs the "F_IO_CGP" block description, so a missing
            // library or a missing block both end in the internal debug error before any work is
            // done.
            IFailsafeLibDescr libDescr = FailsafeKnowHowFactory.LibraryKnowHow.GetFLibDescrByAuthor("SafeSys");
            IFailsafeLibBlkDescr blkDescr = null;
            if (libDescr != null)
            {
                blkDescr = libDescr.GetFLibBlkDescrByName("F_IO_CGP");
            }
            if (blkDescr == null)
            {
                return "S7FDO_ERR_INTERNAL_DEBUG_ERROR";
            }
            int adressOffset = 0;
            // Only simple accesses are handled, because the range and the operand creation below
            // need ISimpleAccess; any other operand kind returns the internal error.
            if (!(address is ISimpleAccess simpleAccess))
            {
                return "S7FDO_ERR_INTERNAL_DEBUG_ERROR";
            }
            // Peripheral inputs count as inputs together with ordinary inputs; every other range
            // is treated as an output when the signal type is chosen.
            bool isInput = simpleAccess.Range == OperandRange.Inputs || simpleAccess.Range == OperandRange.PInput;
            IFailsafeAddress startAddress = addressModuleKnowHow.GetStartAdr(address);
            IFailsafeAddress offsetAddress;
            FDriverCodSigType fDriverCodSigType = FDriverCodSigType.Bool;
            // offsetAddr is the channel address that matches the operand's start address, and
            // every case of the switch below uses it.
            onlineModuleInfo.GetChannelAtAddr(startAddress, isInput, out FailsafeDriverChannelType channelType, out IFailsafeAddress offsetAddr);
            // A type class not listed here keeps adressOffset at 0 and fDriverCodSigType at Bool.
            switch (address.Type.TypeClass)
            {
                case TypeClass.Bool:
                    // Gives a bit offset from the module start in the channel's range; for
                    // example, a module starting at byte 10 and a channel at byte 12 bit 3 give
                    // (12 - 10) * 8 + 3 = 19.
                    adressOffset = (offsetAddr.ByteAdr - onlineModuleInfo.GetStartAddress(offsetAddr.Range).ByteAdr) * 8 + offsetAddr.BitAdr;
                    fDriverCodSigType = isInput ? FDriverCodSigType.BoolInput : FDriverCodSigType.BoolOutput;
                    break;

                case TypeClass.Word:
                case TypeClass.DWord:
                    offsetAddress = onlineModuleInfo.GetStartAddress(simpleAccess.Range);
                    // Counts two-byte steps from the module start; for example, start byte 10 and
                    // channel byte 14 give (14 - 10) / 2 = 2, and integer division drops any odd
                    // remainder.
                    adressOffset = (offsetAddr.ByteAdr - offsetAddress.ByteAdr) / 2;
                    fDriverCodSigType = isInput ? FDriverCodSigType.WordInput : FDriverCodSigType.WordOutput;
                    break;

                case TypeClass.Int:
                case TypeClass.DInt:
                    offsetAddress = onlineModuleInfo.GetStartAddress(simpleAccess.Range);
                    // Counts four-byte steps; for example, start byte 10 and channel byte 18 give
                    // (18 - 10) / 4 = 2.
                    adressOffset = (offsetAddr.ByteAdr - offsetAddress.ByteAdr) / 4;
                    fDriverCodSigType = isInput ? FDriverCodSigType.DWInput : FDriverCodSigType.DWOutput;
                    break;
            }
            // The using block disposes the debug operand on every return path inside it, error
            // returns included.
            using (IFDebugSimpleOperand fdebugSimpleOperand = DebugWriteAccessBlFactory.CreateFDebugClassicSimpleOperand(simpleAccess, offlineTarget))
            {
                // The block name is "DB" followed by the module's data block number, so IDBNr 5
                // gives "DB5".
                ICoreObject onlineBlockObject = m_BlockService.FindBlockByName(onlineTarget, BlockClass.DataBlock, "DB" + onlineModuleInfo.IDBNr.ToString());
                if (onlineBlockObject == null)
                {
                    return "S7FDO_ERR_TIS_NO_F_PERIPHERIE_BG_IDB";
                }
                // The business-logic view of the block supplies the IdentManager that
                // CreateConstants needs.
                IDataBlock onlinebl = (IDataBlock)IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(onlineBlockObject);
                List<IFailsafeAddress> valOnPermOperandAbsAddresses = fdebugSimpleOperand.GetValOnPermOperandAbsAddresses(fDriverCodSigType, blkDescr, adressOffset);
                if (valOnPermOperandAbsAddresses == null)
                {
                    return "S7FDO_ERR_TIS_NO_F_PERIPHERIE_BG_IDB";
                }
                IList<IGlobalAccess> simulationValues = fdebugSimpleOperand.CreateDriverSimulationValues(valOnPermOperandAbsAddresses, onlineModuleInfo.IDBNr, address.Type.TypeClass);
                IList<IConstant> constants = fdebugSimpleOperand.CreateConstants(entry, address.Type.TypeClass, onlinebl.IdentManager, triggerMode);
                // Both lists must have exactly DebugConstants.NumberOfSimParameters items so they
                // can be paired by index; any other count returns the internal error before
                // anything is appended.
                if (simulationValues.Count != DebugConstants.NumberOfSimParameters || constants.Count != DebugConstants.NumberOfSimParameters)
                {
                    return "S7FDO_ERR_INTERNAL_DEBUG_ERROR";
                }
                for (int i = 0; i < simulationValues.Count; i++)
                {
                    // The i-th simulation address is paired with the i-th constant, and the third
                    // argument is always null.
                    entry.AppendEntry(simulationValues[i], constants[i], null);
                }
            }
            // Null tells the caller that every pair was appended.
            return null;
        }
    }
}
