using System;
using System.Collections.Generic;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    /// <summary>
    /// Write access for plus-generation controllers: a simple operand is simulated by writing
    /// value, permanent-mode and on-mode parameters into the channel's multi-instance in the cover
    /// driver instance block.
    /// </summary>
    internal class FailsafeDebugPlusWriteAccess : FailsafeDebugWriteAccessBase
    {
        private readonly IIdentDepository m_IdentDepository;
        private readonly Func<ICoreObject, IBlockService> m_BlockService;

        internal FailsafeDebugPlusWriteAccess(ISafetyModeServiceFactory safetyModeServiceFactory, IFOnlineDlc fOnlineDlc, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDebugWriteAccessBlFactory debugWriteAccessBlFactory, IIdentDepository identDepository, Func<ICoreObject, IBlockService> blockService)
            : base(safetyModeServiceFactory, fOnlineDlc, failsafeKnowHowFactory, debugWriteAccessBlFactory)
        {
            if (identDepository == null)
            {
                throw new ArgumentNullException("identDepository");
            }
            if (blockService == null)
            {
                throw new ArgumentNullException("blockService");
            }
            m_IdentDepository = identDepository;
            m_BlockService = blockService;
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessProxy"/>
        public override string AppendSimpleOperandDebugEntries(ICoreObject onlineTarget, ICoreObject offlineTarget, IFailsafeEntry entry, IOperand address, TriggerMode triggerMode, IFailsafeModuledataInfo onlineModuleInfo)
        {
            if (onlineTarget == null)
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
            // Only simple accesses carry the absolute bit offset needed to locate the channel; any
            // other operand yields an internal debug error string instead of throwing.
            var storage = address as ISimpleAccess;
            if (storage == null)
            {
                return "S7FDO_ERR_INTERNAL_DEBUG_ERROR";
            }
            // AbsOffset is a bit offset, so dividing by 8 gives the byte and the remainder the
            // bit, e.g. 43 gives byte 5, bit 3.
            IIoChannelDriverInfo channelDriverInfo;
            if (!onlineModuleInfo.TryGetChannelDriverInfoByAddress((int)storage.AbsOffset / 8, (int)storage.AbsOffset % 8, storage.Range, out channelDriverInfo))
            {
                throw new InvalidOperationException("There is no channel driver for this address.");
            }

            // On mixed modules the driver channel number is shifted by this offset, and the
            // multi-instance index is the channel number minus it.
            var channelNumberOffset = onlineModuleInfo.GetChannelNumberOffsetForMixModule(channelDriverInfo);
            // The instance block is looked up by the number the channel driver reports; only the
            // first match is used.
            ICoreObject[] blocks = m_BlockService.Invoke(offlineTarget).FindBlockByAddress(offlineTarget, BlockClass.DataBlock, channelDriverInfo.NumberOfCorrespondingCoverDriverInstanceBlock);
            if (blocks.Length == 0)
            {
                return "S7FDO_ERR_TIS_NO_F_PERIPHERIE_BG_IDB";
            }
            var coverDriverInstanceBlock = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(blocks[0]) as IDataBlock;

            IFailsafeAddress failsafeAddr = FailsafeKnowHowFactory.FailsafeKnowHow.CreateFailsafeAddress(storage.Range, (int)storage.AbsOffset / 8, (int)storage.AbsOffset % 8);
            // Only the S7F input and output ranges count as S7F accesses when resolving the
            // channel type at the address.
            bool isS7FAccess = storage.Range == OperandRange.S7FInputIn || storage.Range == OperandRange.S7FOutputIn;
            IFailsafeAddress realStartAddress;
            FailsafeDriverChannelType channelType;
            onlineModuleInfo.GetChannelAtAddr(failsafeAddr, isS7FAccess, out channelType, out realStartAddress);

            // A block that is found but is not a data block is reported with the same error as no
            // block at all.
            if (coverDriverInstanceBlock == null)
            {
                return "S7FDO_ERR_TIS_NO_F_PERIPHERIE_BG_IDB";
            }
            // The instance block's ident manager stays registered while the accesses and constants
            // are built for it.
            using (coverDriverInstanceBlock.IdentManager.Register(IdentManagerRegisterMode.Default))
            {
                var operandsToModify = GetModyfyAccesses(channelDriverInfo.DataTypeOfChannel, (int)storage.AbsOffset % 8, coverDriverInstanceBlock, channelType, channelDriverInfo.ChannelNumber - channelNumberOffset);
                var correspondingConstants = GetSimParamConstants(onlineTarget, offlineTarget, entry, address.Type.TypeClass, triggerMode, coverDriverInstanceBlock);

                // Accesses and constants are paired by index, so both lists must have exactly the
                // simulation parameter count before any entry is appended.
                if (operandsToModify.Count != DebugConstants.NumberOfSimParameters || correspondingConstants.Count != DebugConstants.NumberOfSimParameters)
                {
                    return "S7FDO_ERR_INTERNAL_DEBUG_ERROR";
                }

                // Entries are appended only when the entry has no replace list; otherwise the
                // entry is left unchanged and success is still returned.
                if (entry.ReplaceList == null)
                {
                    for (var i = 0; i < operandsToModify.Count; i++)
                    {
                        entry.AppendEntry(operandsToModify[i], correspondingConstants[i], null);
                    }
                }
            }

            // Null signals success; every other outcome is an error key string.
            return null;
        }

        /// <summary>
        /// Calculates the corresponding constants for the accesses to simulation parameters.
        /// </summary>
        /// <param name="onlineTarget">The online target</param>
        /// <param name="offlineTarget">The offline target</param>
        /// <param name="entry">The fail safe entry</param>
        /// <param name="type">The type of the operand to simulate</param>
        /// <param name="triggerMode">The trigger mode</param>
        /// <param name="dataBlock">The instance block of the cover driver</param>
        /// <returns>A list containing the constants corresponding to the assignments to the simulation parameters</returns>
        private List<IConstant> GetSimParamConstants(ICoreObject onlineTarget, ICoreObject offlineTarget, IFailsafeEntry entry, TypeClass type, TriggerMode triggerMode, IDataBlock dataBlock)
        {
            // The order value, mode, deactivated must match the parameter name order value,
            // permanent, on from GetSimulationParamNames.
            List<IConstant> correspondingConstants = new List<IConstant>();
            // make sure the session is available
            using (m_IdentDepository.Register(onlineTarget ?? offlineTarget))
            {
                IInitInfo simulationDeactivatedConstantValInit = dataBlock.IdentManager.CreateInitInfo();
                simulationDeactivatedConstantValInit.DataType = TypeClass.Bool;
                simulationDeactivatedConstantValInit.BoolValue = true;
                // Word is written as Int and DWord as Dint; for any other type this stays null and
                // a null init info is deposited.
                IInitInfo correspondingToValueSimConstValInit = null;
                switch (type)
                {
                    case TypeClass.Bool:
                        correspondingToValueSimConstValInit = dataBlock.IdentManager.CreateInitInfo();
                        correspondingToValueSimConstValInit.DataType = TypeClass.Bool;
                        correspondingToValueSimConstValInit.BoolValue = entry.Value.ConstantValue.BoolValue;
                        break;
                    case TypeClass.Word:
                    case TypeClass.Int:
                        correspondingToValueSimConstValInit = dataBlock.IdentManager.CreateInitInfo();
                        correspondingToValueSimConstValInit.DataType = TypeClass.Int;
                        correspondingToValueSimConstValInit.S7IntVal = entry.Value.ConstantValue.S7IntVal;
                        break;
                    case TypeClass.Dint:
                    case TypeClass.DWord:
                        correspondingToValueSimConstValInit = dataBlock.IdentManager.CreateInitInfo();
                        correspondingToValueSimConstValInit.DataType = TypeClass.Dint;
                        correspondingToValueSimConstValInit.DintVal = entry.Value.ConstantValue.DintVal;
                        break;
                    default:
                        break;
                }
                // Only the ongoing trigger sets the permanent-mode parameter; any other trigger
                // mode leaves it false.
                IInitInfo correspondingModeSimConstValInit = dataBlock.IdentManager.CreateInitInfo();
                correspondingModeSimConstValInit.DataType = TypeClass.Bool;
                correspondingModeSimConstValInit.BoolValue = triggerMode == TriggerMode.OnGoingTrigger;

                List<IInitInfo> simulationParamsConstantValInits = new List<IInitInfo>{
                    correspondingToValueSimConstValInit,
                    correspondingModeSimConstValInit,
                    simulationDeactivatedConstantValInit
                };

                foreach (var simulationParamsConstantValInit in simulationParamsConstantValInits)
                {
                    correspondingConstants.Add(m_IdentDepository.DepositConstant("SimulationParam", simulationParamsConstantValInit, FormatFlags.Default));
                }
            }

            return correspondingConstants;
        }

        /// <summary>
        /// Creates accesses to the according simulation parameters in the instance block.
        /// </summary>
        /// <param name="operandType">The data type of the simulated operand to write on</param>
        /// <param name="bitAddress">The bit address within the byte</param>
        /// <param name="dataBlock">The DataBlock in which the Simulation parameters are located</param>
        /// <param name="driverChannelType">The ch type or Virtal Channel number for the S7F address</param>
        /// <param name="channelNr">The channel number for S7F</param>
        /// <returns>The list with the according accesses</returns>
        private List<IGlobalAccess> GetModyfyAccesses(ProfisafeDataType operandType, int bitAddress, IDataBlock dataBlock, FailsafeDriverChannelType driverChannelType, uint channelNr)
        {
            // Yields one access per simulation parameter, each formed as instance block, CH_n
            // multi-instance, parameter name.
            List<IGlobalAccess> modifyAccesses = new List<IGlobalAccess>();

            List<string> simParamNames = GetSimulationParamNames(operandType, bitAddress, driverChannelType);

            string instanceName = dataBlock.Name;
            string multiinstanceName = GetMultiinstanceName(channelNr);

            using (dataBlock.IdentManager.Register(IdentManagerRegisterMode.None))
            {
                for (int i = 0; i < DebugConstants.NumberOfSimParameters; i++)
                {
                    var access = dataBlock.IdentManager.IdentFactory.CreateStorageFromStructurePath(null,
                        new[]
                        {
                            new PathElement(instanceName),                      //F_Data_PPM_PNx (The Instance block for the cover driver)
                            new PathElement(multiinstanceName),                 //CH_{n} (The Multiinstance STRUCT name)
                            new PathElement(simParamNames[i]),                 //bMOD_VAL_V (The simulation Parameters)
                        }, OperandScope.Global);
                    // A storage that is not a global access is added as null, keeping the list
                    // length and index pairing intact.
                    modifyAccesses.Add(access as IGlobalAccess);
                }
            }
            return modifyAccesses;
        }

        /// <summary>
        /// Returns the multiinstance name fot the cover driver according to the channel number.
        /// </summary>
        /// <param name="channelNr">The channel number</param>
        /// <returns>The multiinstance name with the according number</returns>
        private string GetMultiinstanceName(uint channelNr)
        {
            // For example channel 3 gives "CH_3".
            return "CH_" + channelNr;
        }

        /// <summary>
        /// Gets the names of the simulation parameters according to the data type of the simulated operand
        /// </summary>
        /// <param name="operandType">The data type of the simulated operand</param>
        /// <param name="bitAddress">The bit address (only for Type Bool)</param>
        /// <param name="driverChannelType">The ch type that have to be simulated</param>
        /// <returns>The simulation parameters</returns>
        private List<string> GetSimulationParamNames(ProfisafeDataType operandType, int bitAddress, FailsafeDriverChannelType driverChannelType)
        {
            // Qualifier channels use the "Q" suffix and a Bool prefix whatever the operand type;
            // all other channels use "V".
            bool isQualifier = driverChannelType == FailsafeDriverChannelType.CH_QUALIFIER;
            string chType = isQualifier ? "Q" : "V";

            var simParameters = new List<string>();

            StringBuilder valueParamBuilder = new StringBuilder();
            valueParamBuilder.Append(GetDataTypeIdentifier(operandType, isQualifier));
            valueParamBuilder.Append("MOD_VAL_");
            valueParamBuilder.Append(chType);
            // Only Bool operands get the bit suffix, e.g. a Bool value channel at bit 2 gives
            // "bMOD_VAL_V_2", while an Int gives "nMOD_VAL_V".
            if (operandType == ProfisafeDataType.Bool)
            {
                valueParamBuilder.Append("_" + bitAddress);
            }
            simParameters.Add(valueParamBuilder.ToString());

            StringBuilder permModeParamBuilder = new StringBuilder();
            // The permanent and on-mode flags are always Bool, so they always take the "b" prefix.
            permModeParamBuilder.Append(GetDataTypeIdentifier(ProfisafeDataType.Bool));
            permModeParamBuilder.Append("MOD_PERM_");
            permModeParamBuilder.Append(chType);
            if (operandType == ProfisafeDataType.Bool)
            {
                permModeParamBuilder.Append("_" + bitAddress);
            }
            simParameters.Add(permModeParamBuilder.ToString());

            StringBuilder onModeParamBuilder = new StringBuilder();
            onModeParamBuilder.Append(GetDataTypeIdentifier(ProfisafeDataType.Bool));
            onModeParamBuilder.Append("MOD_ON_");
            onModeParamBuilder.Append(chType);
            if (operandType == ProfisafeDataType.Bool)
            {
                onModeParamBuilder.Append("_" + bitAddress);
            }
            simParameters.Add(onModeParamBuilder.ToString());

            return simParameters;
        }

        /// <summary>
        /// Gets the prefix to any operand for S7F (bMOD_VAL_V, dnMOD_VAL_V, ...)
        /// </summary>
        /// <param name="operandType">The data type to return the corresponding data type identifier.</param>
        /// <param name="isQualifier">Has to be set to true for QC and VQ identifier.</param>
        /// <returns>The data type identifier</returns>
        private string GetDataTypeIdentifier(ProfisafeDataType operandType, bool isQualifier = false)
        {
            //if this identifier is needed the used datatype is irrelevant
            if (isQualifier)
            {
                return "b";
            }
            switch (operandType)
            {
                case ProfisafeDataType.Bool:
                    return "b";
                case ProfisafeDataType.Int:
                    return "n";
                case ProfisafeDataType.Dint:
                    return "dn";
            }
            // Only Bool, Int and Dint have a prefix; any other type throws unless the channel is a
            // qualifier.
            throw new NotSupportedException("This Datatype is not supported");
        }
    }
}
