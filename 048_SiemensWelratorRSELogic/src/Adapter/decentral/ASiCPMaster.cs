/*
 * Models an ASi CP master as a DnnModule adapter. The constructor takes flags from the node's
 * subtype and node base, reserves a 64-slot table for ASi slaves, opens the node's virtual-address
 * enumerator and claims an odd subsystem ID from a counter supplied by the caller. Real slaves
 * enter the table through AddAsiSlave. Afterwards the static AddDummyASiSlavesto64 visits each
 * master in a list; for each free slot it consumes a virtual address and asks the module factory
 * for a generated slave module. The subtype flag also picks the supported alarm categories,
 * adjusts text-list IDs and turns DS1 support off.
 */
using Siemens.Automation.RSE.AwlCodeGen;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Subtype = Siemens.Welrator.RSE.Logic.Services.Subtype;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.RSE.Logic.Hardware;
using Siemens.Welrator.RSE.Logic.Services;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class ASiCPMaster : DnnModule, IAdapterInfo
    {
        /// <summary>
        /// Taken from the node base in the constructor, false when there is none. It is returned by
        /// IsSDiagPNIOChannelErrorsFlat, which in turn switches text-list IDs from 6 to 8.
        /// </summary>
        private bool m_xSDiag_PNIOChannelErrorsFlat;
        /// <summary>
        /// Two shared lookup tables built once per type; SupportedMessageTypes picks one per
        /// instance from the subtype flag, and neither is changed afterwards.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanal = InternSupportedMessageTypesAndKanal();
        /// <summary>
        /// True only when the node's subtype equals the literal tested in the constructor under
        /// invariant culture. It selects the four-entry alarm table, turns off DS1 support and can
        /// replace the normal text-list ID.
        /// </summary>
        private bool m_xBGMitKanalDiagOhneDS1Diag;
        private int m_UniqueDPSubsystemID;
        /// <summary>
        /// Opened once in the constructor and advanced only by GetNextVirtualAdress, so each
        /// virtual address is handed out once and a second dummy pass continues where the first
        /// stopped.
        /// </summary>
        private IEnumerator<IVirtualAddress> m_VirtualAdressEnumerator;
        private bool m_Is300erCP;
        /// <summary>
        /// Index is the ASi address minus one. AddAsiSlave writes real slaves here, and the dummy
        /// pass treats a null entry as a free slot.
        /// </summary>
        private IModule[] m_ASiSlaveArray64;
        private IStation m_station;
        private INodeBaseInfo m_nodeBaseInfo;
        private IModuleContainer m_container;
        private System.IServiceProvider m_serviceProvider;
        /// <summary>
        /// Set only inside the dummy-slave pass, so CreateAsiSlave returns null if it runs before
        /// that pass supplies a factory.
        /// </summary>
        private IModuleFactory m_ModuleFactory;

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
            {
                {
                    MessageBandType.ControlSystem, AlarmCategoryTypeId.PROFIBUS_Dp_Master_System
                },
                {
                    MessageBandType.ControlSystemClassics, AlarmCategoryTypeId.PROFIBUS_ControlSystem
                }
            };
        }


        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanal()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
            {
                {
                    MessageBandType.ControlSystem, AlarmCategoryTypeId.PROFIBUS_Dp_Master_System
                },
                {
                    MessageBandType.ErrorsOfAModule, AlarmCategoryTypeId.AS_I_OneSLVFailure
                },
                {
                    MessageBandType.ErrorsOfAModuleChannel, AlarmCategoryTypeId.AS_I_MultipleSLVFailure
                },
                {
                    MessageBandType.FailureOfExternalAuxiliaryVoltage, AlarmCategoryTypeId.AS_I_Power_Down
                }
            };
        }

        public ASiCPMaster(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, System.IServiceProvider serviceProvider, 
            ref int maxSubsystemId)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Checked after the base constructor has already received both arguments; nodeBaseInfo
            // is dereferenced below, so it must not be null.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            if (nodeBaseInfo == null)
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }
            // A missing subtype becomes an empty string, which cannot equal the literal, so the
            // flag stays false.
            string subtype = nodeBaseInfo == null || nodeBaseInfo.Subtype == null ? "" : nodeBaseInfo.Subtype.ToString();
            m_xBGMitKanalDiagOhneDS1Diag = DnnModule.EqualWithInvariantCulture("ET200SP.CP.ASi.Master", subtype);
            m_xSDiag_PNIOChannelErrorsFlat = false;
            if (nodeBaseInfo.NodeBase != null)
            {
                m_xSDiag_PNIOChannelErrorsFlat = nodeBaseInfo.NodeBase.IsSDiagPNIOChannelErrorsFlat;
            }
            m_Is300erCP = false;
            m_ASiSlaveArray64 = new IModule[64];

            m_station = station;
            m_nodeBaseInfo = nodeBaseInfo;
            m_container = container;
            m_serviceProvider = serviceProvider;
            // Reads through the base's ComponentInfo; the result is null when that or its NodeBase
            // is missing, and the dummy pass then creates no slaves.
            m_VirtualAdressEnumerator = PrepareVirtualCollection();

            // Claims an ID from the caller's counter and advances it, so masters constructed one
            // after another with the same counter get distinct odd IDs.
            m_UniqueDPSubsystemID = CalculateUniqueDPSubsystemID(ref maxSubsystemId);
        }

        private IEnumerator<IVirtualAddress> PrepareVirtualCollection()
        {
            IEnumerator<IVirtualAddress> p = null;
            if (ComponentInfo != null && ComponentInfo.NodeBase != null)
            {

                p = ComponentInfo.NodeBase.VirtualCollection;

            }
            return p;
        }

        /// <summary>
        /// Returns null when there is no enumerator, when it is exhausted, or when its current item
        /// is null. The caller stops at the first null, so a null item ends the pass even if more
        /// items follow.
        /// </summary>
        private IVirtualAddress GetNextVirtualAdress()
        {
            IVirtualAddress vAdd = null;
            if (m_VirtualAdressEnumerator != null)
            {
                if (m_VirtualAdressEnumerator.MoveNext() && m_VirtualAdressEnumerator.Current != null)
                {
                    vAdd = m_VirtualAdressEnumerator.Current;
                }
            }
            return vAdd;
        }

        /// <summary>
        /// The geo-address overrides read this module's own ComponentInfo; SubSlotId below is fixed
        /// at 0 instead.
        /// </summary>
        public override uint SubsystemId
        {
            get
            {
                return this.ComponentInfo.GeoAddress.SubSystemId;

            }
        }

        public override uint StationId
        {
            get
            {

                return this.ComponentInfo.GeoAddress.StationId;
            }
        }

        public override uint RackId
        {
            get
            {

                return this.ComponentInfo.GeoAddress.RackId;
            }
        }

        public override uint SlotId
        {
            get
            {

                return this.ComponentInfo.GeoAddress.SlotId;
            }
        }

        public override uint SubSlotId
        {
            get
            {

                return (uint)0;
            }
        }
        public override CLinkInfos ClassicLinkInterfaces
        {
            get
            {
                return CLinkInfos.CL_S7300_CP;
            }
        }

        /// <summary>
        /// m_Is300erCP is private and assigned only false in this class's constructor, so this
        /// returns true.
        /// </summary>
        public override bool SupportsDiagnostic()
        {
            return !m_Is300erCP;
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                if (m_xBGMitKanalDiagOhneDS1Diag)
                {
                    return s_SupportedMessageTypesAndKanal;
                }
                return s_SupportedMessageTypes;
            }
        }

        public override bool IsValidSubComponent(INodeBaseInfo componentInfo)
        {
            // No node is accepted as a sub-component of this master; ASi slaves are attached
            // through AddAsiSlave and the dummy pass instead.
            return false;
        }

        /// <summary>
        /// Holt die ASiCPMaster-Node.
        /// Wenn ungültiger Übergabewert (z.B. null), wird auch null zurückgegeben.
        /// </summary>
        /// <param name="node">Node für die die ASiCPMaster-Node geholt werden soll.deise Node</param>
        /// <returns>ASiCPMaster-Node</returns>
        public static INodeBaseInfo GetASiMasterNode(INodeBaseInfo node)
        {

            // Bounds the upward walk: the starting node and at most five ancestors are tested. The
            // walk also stops early at the root, where Parent is null.
            int nCountNodes = 6;
            INodeBaseInfo nodeASiCPMaster;
            for (nodeASiCPMaster = node; nodeASiCPMaster != null && nCountNodes > 0; nodeASiCPMaster = nodeASiCPMaster.Parent)
            {
                if (HWCheck.ASiCPMasterisASiCP(nodeASiCPMaster))
                {
                    break;
                }
                if (HWCheck.ASiCPMasterisDPASiLinkMaster(nodeASiCPMaster))
                {
                    break;
                }

                nCountNodes--;
            }
            INodeBaseInfo nodeReturnValue = null;
            // A node found by either hardware check is returned only if its associated component
            // is an ASiCPMaster. Otherwise, or when the walk found nothing, the result is null.
            if (nodeASiCPMaster != null &&
                nodeASiCPMaster.AssociatedComponent != null &&
                nodeASiCPMaster.AssociatedComponent is ASiCPMaster
                )
            {
                nodeReturnValue = nodeASiCPMaster;
            }
            return nodeReturnValue;
        }


        private void AddDummyASiSlavesto64(IModuleFactory moduleFactory, IList<IModule> modules, Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie peripherie)
        {
            m_ModuleFactory = moduleFactory;

            // The number of free slots caps how many virtual addresses are taken, one per
            // iteration, whether or not an address leads to a new slave.
            int nCountOfASiSlaves = 0;

            for (int i = 0; i < 64; i++)
            {
                if (m_ASiSlaveArray64[i] == null)
                {
                    nCountOfASiSlaves++;
                }
            }

            for (int i = 0; i < nCountOfASiSlaves; i++)
            {
                IVirtualAddress virtualAdress = GetNextVirtualAdress();
                if (virtualAdress == null)
                {
                    break;
                }
                // Maps a virtual address to a zero-based slot: twice the address, plus one when
                // AddressInfo equals 66. For Address 3 this gives index 6, or 7 with 66, and the
                // slave is created with ASi address 7 or 8. The index must lie in 0..63 for the
                // array lookup.
                int iAsiAdress = (int)virtualAdress.Address;
                iAsiAdress *= 2;
                if (virtualAdress.AddressInfo == 66UL)
                {
                    ++iAsiAdress;
                }

                int iVirtualAddress = (int)virtualAdress.DnnId;

                // Slots filled by AddAsiSlave are skipped, so real slaves are not duplicated. The
                // generated slave goes only into modules, not into the table.
                if (m_ASiSlaveArray64[iAsiAdress] == null)
                {
                    IModule aSiSlave = CreateAsiSlave((byte)(iAsiAdress + 1), iVirtualAddress, peripherie);
                    modules.Add(aSiSlave);
                }

            }
        }

        /// <summary>
        /// Every element of asiCPMasterList must be an ASiCPMaster, since the foreach casts each
        /// one. Each master passes its own peripherie, so its generated slaves carry it. A null
        /// list throws; an empty one does nothing.
        /// </summary>
        internal static void AddDummyASiSlavesto64(IModuleFactory moduleFactory,List<IModule> asiCPMasterList, IList<IModule> modules)
        {
            if (asiCPMasterList == null)
            {
                throw new ArgumentNullException("asiCPMasterList");
            }
            foreach (ASiCPMaster asiCPMaster in asiCPMasterList)
            {                    
                    Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie asiPeri = asiCPMaster.GetPeripherie();
                    asiCPMaster.AddDummyASiSlavesto64(moduleFactory, modules, asiPeri);
            }
        }

        private IModule CreateAsiSlave(byte asiAdress, int iVirtualAddress, Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie peripherie)
        {
            IModule returnValue = null;
            // Without a factory, no node is built and null is returned.
            if (m_ModuleFactory != null)
            {
                // Builds node info from this master's node with a fixed slave subtype, hierarchy
                // level 3, no device item type and an expected ASiSlave adapter. The factory then
                // creates the module with this master as parent, the 1-based ASi address and the
                // virtual address's DnnId.
                INodeBaseInfo fakeNodeBase;
                ISubtype subtype = new Subtype("S7300.CP.ASi.Slave");
                fakeNodeBase = new NodeBaseInfo(m_nodeBaseInfo, subtype);


                fakeNodeBase.Peripherie = peripherie;
                fakeNodeBase.HierarchyLevel = HierarchyLevel.Hierarchy3;
                fakeNodeBase.DeviceItemType = null;
                fakeNodeBase.ExpectedAdapterType = AdapterType.ASiSlave;

                returnValue = m_ModuleFactory.GetNewModule(AdapterType.ASiSlave, fakeNodeBase, m_container, this, asiAdress, iVirtualAddress);


            }

            return returnValue;
        }


        /// <summary>
        /// asiAdress is 1-based: values 1..64 are stored at index asiAdress-1. A null module or an
        /// address of 0 or above 64 is ignored, and a later call for the same address replaces the
        /// earlier slave. Calls must come before the dummy pass for their slots to be skipped.
        /// </summary>
        public void AddAsiSlave(IModule aSiSlave, byte asiAdress)
        {
            if (aSiSlave != null &&
                asiAdress > 0 &&
                asiAdress <= 64)
            {
                m_ASiSlaveArray64[asiAdress - 1] = aSiSlave;
            }
        }

        public override int GetUniqueDPSubsystemID()
        {
            return m_UniqueDPSubsystemID;
        }

        /// <summary>
        /// Returns an odd ID and leaves the counter on the even number after it. A counter of 4
        /// returns 5 and becomes 6; a counter of 7 returns 7 and becomes 8. At int.MaxValue the
        /// increment wraps around in the default unchecked context.
        /// </summary>
        protected static int CalculateUniqueDPSubsystemID(ref int refMaxSubsystemId)
        {
            int refMax;
            refMax = refMaxSubsystemId;

            if (refMax % 2 == 0)
            {
                refMax++;
            }

            int newDP_MasterID = refMax;     // i id for slaves

            refMax++;            // i is not used for slaves

            refMaxSubsystemId = refMax;


            return newDP_MasterID; // Matching DP-Slave (Profibus) Interface of the ASi Slaves
        }

        public override int GetNormalTextListId()
        {
            int result = base.GetNormalTextListId();
            // The base result is replaced only for the flagged subtype and only when there is no
            // additional text list (a negative ID): 8 when channel errors are flat, 6 otherwise.
            if (m_xBGMitKanalDiagOhneDS1Diag && GetAdditonalTextListId() < 0)
            {
                if (IsSDiagPNIOChannelErrorsFlat())
                {
                    result = 8;
                }
                else
                {
                    result = 6;
                }
            }
            return result;
        }

        public override int GetAlarmTextListId(Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId actID)
        {
            int result = base.GetAlarmTextListId(actID);
            // Applies the same flat switch to alarm text lists: a base result of 6 becomes 8 when
            // channel errors are flat, and other results pass through.
            if (6 == result && IsSDiagPNIOChannelErrorsFlat())
            {
                result = 8;
            }
            return result;
        }

        public override bool IsSDiagPNIOChannelErrorsFlat()
        {
            return m_xSDiag_PNIOChannelErrorsFlat;
        }

        public override bool ASiMasterSupportDS1()
        {
            // DS1 is reported as supported for every subtype except the one that sets
            // m_xBGMitKanalDiagOhneDS1Diag.
            return !m_xBGMitKanalDiagOhneDS1Diag;
        }
    }
}
