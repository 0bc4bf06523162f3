using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs.Library;
using TriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    
    /// <summary>
    /// Wraps one failsafe operand and creates the simulation accesses, the simulation constants and
    /// the absolute simulation addresses for it. An ident manager registration on the offline
    /// target is held from construction until Dispose.
    /// </summary>
    internal class FDebugClassicSimpleOperand: IFDebugSimpleOperand, IDisposable
    {
        #region private fields
        private readonly ISimpleAccess m_Operand;
        private readonly ICoreObject m_OfflineTarget;
        private readonly IIdentDepository m_IdentDepository;
        private readonly IOnlineCommandInvoke m_OnlineCommandInvoke;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IBlockService m_BlockService;
        private IIdentManagerCookie m_Cookie;
        #endregion 

        /// <summary>
        /// The failsafe operand; only SPA operands are supported
        /// </summary>
        /// <param name="operand">A failsafe variable; this variable SHOULD point to the online CPU (the one needed for property Target)</param>
        /// <param name="offlineTarget">The offline CPU</param>
        /// <param name="identDepository">The IdentDepository service (from the CreateDebugConnection function)</param>
        /// <param name="onlineCommandInvoke">The online command invoke service (from the CreateDebugConnection function)</param>
        /// <param name="failsafeKnowHowFactory">The failsafeknowhow factory (from the CreateDebugConnection function)</param>
        /// <param name="debugWriteAccessBlFactory">The debugWriteAccessBl factory (from the CreateDebugConnection function)</param>
        /// <param name="failsafeObjectFactory">The failsafeobject factory (from the CreateDebugConnection function)</param>
        /// <param name="blockService">The block service (from the CreateDebugConnection function)</param>
        internal FDebugClassicSimpleOperand(ISimpleAccess operand, ICoreObject offlineTarget,
            IIdentDepository identDepository, IOnlineCommandInvoke onlineCommandInvoke,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDebugWriteAccessBlFactory debugWriteAccessBlFactory,
            IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService)
        {
            // Check the parameters
            if (operand == null)
                throw new ArgumentNullException("operand");
            // offlineTarget and blockService are not checked here. A null blockService only fails
            // later, in GetValOnPermOperandAbsAddresses.
            if (identDepository == null)
                throw new ArgumentNullException("identDepository");
            if (onlineCommandInvoke == null)
                throw new ArgumentNullException("onlineCommandInvoke");
            if (failsafeKnowHowFactory == null)
                throw new ArgumentNullException("failsafeKnowHowFactory");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            if (debugWriteAccessBlFactory == null)
                throw new ArgumentNullException("debugWriteAccessBlFactory");

            m_Operand = operand;
            m_OfflineTarget = offlineTarget;
            m_IdentDepository = identDepository;
            m_OnlineCommandInvoke = onlineCommandInvoke;
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_BlockService = blockService;

            // The registration cookie lives until Dispose. Each instance must be disposed exactly
            // once, because Dispose does not guard against a second call.
            m_Cookie = m_IdentDepository.Register(offlineTarget);
        }



        /// <summary>
        /// Create a list of driver simulation values for a failsafe operand
        /// </summary>
        /// <param name="addresses">The peripheral addresses of the simulation values</param>
        /// <param name="idbNr">The DB number of the library instance DB</param>
        /// <param name="operandType">The expected access type for the str parameter</param>
        /// <returns>The driver simulation values</returns>
        public List<IGlobalAccess> CreateDriverSimulationValues(List<IFailsafeAddress> addresses, int idbNr, TypeClass operandType)
        {
            // The result has one access per address, in the same order. An empty address list
            // gives an empty list.
            var globalAccesses = new List<IGlobalAccess>();

            for (int i = 0; i < addresses.Count; i++)
            {
                DepositGlobalAccessData data = null;
                // Only the first address takes the operand's own width. All later addresses are
                // always deposited as single BOOL bits.
                if (i == 0)
                {
                    switch (operandType)
                    {
                        case TypeClass.BOOL:
                            // The absolute offset is counted in bits: ByteAdr * 8 + BitAdr. For
                            // example, byte 12 bit 3 gives offset 99.
                            data = new DepositGlobalAccessData(idbNr, (uint)(addresses[i].ByteAdr * 8 + addresses[i].BitAdr), 1, ParameterArea.pseDB, TypeClass.BOOL, AccessModifier.amDirect);
                            break;
                        case TypeClass.INT:
                        // INT and S7INT are both deposited as a 16-bit S7INT.
                        case TypeClass.S7INT:
                            data = new DepositGlobalAccessData(idbNr, (uint)(addresses[i].ByteAdr * 8 + addresses[i].BitAdr), 16, ParameterArea.pseDB, TypeClass.S7INT, AccessModifier.amDirect);
                            break;
                        case TypeClass.REAL:
                        // REAL shares the 32-bit DINT access, so the simulation value is handled
                        // as raw 32 bits rather than as a float.
                        case TypeClass.DINT:
                            data = new DepositGlobalAccessData(idbNr, (uint)(addresses[i].ByteAdr * 8 + addresses[i].BitAdr), 32, ParameterArea.pseDB, TypeClass.DINT, AccessModifier.amDirect);
                            break;
                        // For any other type, data stays null and that null is passed on to
                        // DepositGlobalAccess.
                        default:
                            break;
                    }
                }
                else
                    data = new DepositGlobalAccessData(idbNr, (uint)(addresses[i].ByteAdr * 8 + addresses[i].BitAdr), 1, ParameterArea.pseDB, TypeClass.BOOL, AccessModifier.amDirect);

                // ReSharper disable once PossibleNullReferenceException
                var access = (IGlobalAccess)m_OnlineCommandInvoke.Invoke(new Func<IIdentDepository, DepositGlobalAccessData, IGlobalAccess>(DepositGlobalAccess), m_IdentDepository, data);
                // The deposit runs through m_OnlineCommandInvoke rather than being called
                // directly.
                globalAccesses.Add(access);
            }
            return globalAccesses;
        }

        /// <summary>
        /// This is the delegate body run by the online command invoke. The trailing false is passed
        /// unchanged to DepositGlobalAccess.
        /// </summary>
        private IGlobalAccess DepositGlobalAccess(IIdentDepository identDepository, DepositGlobalAccessData depositGlobalAccessData)
        {
            // ReSharper disable once PossibleNullReferenceException
            return identDepository.DepositGlobalAccess(depositGlobalAccessData.DbNumber, depositGlobalAccessData.AbsOffset,
                depositGlobalAccessData.BitSize, depositGlobalAccessData.DbArea, depositGlobalAccessData.AccessedType,
                depositGlobalAccessData.Modifier, false);
        }

        /// <summary>
        /// A structure containing all needed input to deposit a symbolic ident.
        /// </summary>
        private class DepositGlobalAccessData
        {
            /// <summary>
            /// An immutable parameter bundle, because the invoke delegate carries only one data
            /// argument.
            /// </summary>
            public int DbNumber { get; }
            public uint AbsOffset { get; }
            public uint BitSize { get; }
            public ParameterArea DbArea { get; }
            public TypeClass AccessedType { get; }
            public AccessModifier Modifier { get; }

            public DepositGlobalAccessData(int dbNumber, uint absOffset, uint bitSize, ParameterArea dbArea, TypeClass accessedType, AccessModifier modifier)
            {
                DbNumber = dbNumber;
                AbsOffset = absOffset;
                BitSize = bitSize;
                DbArea = dbArea;
                AccessedType = accessedType;
                Modifier = modifier;
            }
        }


        /// <summary>
        /// Create 3 constants (value, trigger contact and trigger edge) 
        /// </summary>
        /// <param name="entry">A failsafe fbCommand entry (peripheral address and value)</param>
        /// <param name="operandType">The expected access type for the str parameter</param>
        /// <param name="identMgr">The IdentManager from the CreateDebugConnection function</param>
        /// <param name="triggerMode">The mode for the trigger contact and trigger edge</param>
        public List<IConstant> CreateConstants(IFailsafeEntry entry, TypeClass operandType, IIdentManagerExternal identMgr, TriggerMode triggerMode)
        {
            // The result order is fixed: value constant, edge flag, rising flag. Callers depend on
            // these positions.
            var constants = new List<IConstant>();

            // Deposit a constant for trigger edge.
            IInitInfo initInfoRise = identMgr.CreateInitInfo();
            // The rising flag is always true, whatever trigger mode is passed in.
            initInfoRise.DataType = TypeClass.BOOL;
            initInfoRise.BoolValue = true;
            // ReSharper disable once PossibleNullReferenceException
            IInitInfo initInfoConst = null;
            // These type mappings match CreateDriverSimulationValues, so each constant has the
            // same width as its simulation access.
            switch (operandType)
            {
                case TypeClass.BOOL:
                    initInfoConst = identMgr.CreateInitInfo();
                    initInfoConst.DataType = TypeClass.BOOL;
                    initInfoConst.BoolValue = entry.Value.ConstantValue.BoolValue;
                    break;
                case TypeClass.INT:
                case TypeClass.S7INT:
                    initInfoConst = identMgr.CreateInitInfo();
                    initInfoConst.DataType = TypeClass.S7INT;
                    initInfoConst.S7IntVal = entry.Value.ConstantValue.S7IntVal;
                    break;
                case TypeClass.REAL:
                case TypeClass.DINT:
                    initInfoConst = identMgr.CreateInitInfo();
                    initInfoConst.DataType = TypeClass.DINT;
                    initInfoConst.DintVal = entry.Value.ConstantValue.DintVal;
                    // For other types, initInfoConst stays null and is still passed to
                    // DepositConstant.
                    break;

            }
            var initInfoEdge = identMgr.CreateInitInfo();
            initInfoEdge.DataType = TypeClass.BOOL;
            // The edge flag is set only for Edge or Both. A Level-only mode leaves it false.
            initInfoEdge.BoolValue = triggerMode == TriggerMode.Edge || triggerMode == TriggerMode.Both;

            // The list order differs from the order in which the infos were built: the edge info
            // comes before the rise info.
            var initInfos = new List<IInitInfo> { initInfoConst, initInfoEdge, initInfoRise};
            foreach (var initInfo in initInfos)
                constants.Add(m_IdentDepository.DepositConstant("SimulationParam", initInfo, FormatFlags.Default));
            return constants;
        }
        
        /// <summary>
        /// Returns the value, permission and on addresses, in that order, for one channel of the
        /// driver. It returns null if any simulation name or the F_IO_CGP UDT cannot be found.
        /// </summary>
        public List<IFailsafeAddress> GetValOnPermOperandAbsAddresses(FDriverCodSigType signalType, IFailsafeLibBlkDescr blkDescr, int channelNo)
        {

            // Get all driver simulation simulation names corresponding to the specified signal type.
            var simNames = new List<FCompDriverAddrType> ();
            var addresses = new List<IFailsafeAddress>();
            simNames.Add(blkDescr.GetSimValName(signalType));
            simNames.Add(blkDescr.GetSimPermName(signalType));
            simNames.Add(blkDescr.GetSimOnName(signalType));

            // Three names are always added, so this check only matters if NumberOfSimParameters is
            // not 3.
            if (simNames.Count != DebugConstants.NumberOfSimParameters)
                return null;

            // Fill, if necessary with channel index, the driver simul address name and calculate simulation data block name
            // ReSharper disable once PossibleNullReferenceException
            for (int i = 0; i < simNames.Count; i++)
            {
                // A null name for the signal type means this signal type has no simulation
                // parameter, so there is no partial result.
                if (simNames[i] == null)
                    return null;
                // The operand's AbsOffset is in bits. For example, offset 83 gives byte 10 and bit
                // 3. m_Operand must implement IWelratorStorageExtended, or this cast throws.
                simNames[i].BitAddr = Convert.ToInt32(((ISimaticStorageExtended)m_Operand).AbsOffset % 0x8);
                // Every name gets the operand's own byte and bit before the channel suffix is
                // appended.
                simNames[i].ByteAddr = Convert.ToInt32(((ISimaticStorageExtended)m_Operand).AbsOffset / 0x8);
                simNames[i].AppendAbsAddressToAddrSymName(channelNo);
            }
             // ReSharper disable once PossibleNullReferenceException
            var blockDataObj = m_BlockService.FindBlockByName(m_OfflineTarget,
                BlockClass.blkUDT, m_FailsafeKnowHowFactory.LibraryKnowHow.GetVersionGuid(
                     m_FailsafeObjectFactory.Create<IFCpu>(m_OfflineTarget), "F_IO_CGP")
                + ":F_IO_CGP");
            // The UDT name is formed as "<version guid>:F_IO_CGP". Without a library UDT in the
            // offline CPU, no addresses can be built.
            if (blockDataObj == null)
                return null;

            foreach (var simName in simNames)
                addresses.Add(m_FailsafeKnowHowFactory.FailsafeKnowHow.CreateFailsafeAddress(m_Operand.Range, simName, blockDataObj));


            return addresses;
        }

        public void Dispose()
        {
            // Releases the ident manager registration taken in the constructor. A second call
            // throws, because m_Cookie is already null.
            m_Cookie.Dispose();
            m_Cookie = null;
        }




    }
}
