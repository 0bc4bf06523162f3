/*
 * Adapts a PN coupler head module for message generation. At construction it records whether its
 * container reports GSDML and scans the parent's children for up to two virtual PN transfer
 * modules. The GSDML flag picks which static message-type map SupportedMessageTypes returns. A
 * second transfer id, when found, decides which address GetAddressInfo hands out. Text list ids
 * depend on the first child's IDeviceArtigModule adapter: when that child reports flat
 * SDiag-PNIOChannelErrors, id 6 becomes 8, and without such a child the non-flat value is used.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.Validation;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Logic.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Ein ID (PN) Deviceartigmodul
    /// </summary>
    /// 
    public class IDeviceArtigHead : DnnModule
    {
        #region constants
        /// <summary>
        /// Taken once from the container in the constructor; it selects the GSDML or the plain map
        /// in SupportedMessageTypes.
        /// </summary>
        private bool      m_xIsGSDML;                   //include GSDML

        /// <summary>
        /// DnnId of the first matching transfer module among the parent's children, or -1 when none
        /// was found.
        /// </summary>
        private int m_TransferDnnID1;
        /// <summary>
        /// DnnId of the second matching transfer module, or -1; a value of 0 or more makes
        /// GetAddressInfo use it instead of the base address.
        /// </summary>
        private int m_TransferDnnID2;

        /// <summary>
        /// Builds the message map used when the container is not GSDML; each call returns a new
        /// dictionary, and it runs once to fill s_SupportedMessageTypes.
        /// </summary>
        static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.DiagnosticsMessage,    AlarmCategoryTypeId.DiagnosticsMessage},
                { MessageBandType.DiagnosticsEventText, AlarmCategoryTypeId.DiagnosticsEvents},
                { MessageBandType.SysDiagIOAddrOut, AlarmCategoryTypeId.SystemDiagnosticsOut },
                { MessageBandType.SysDiagIOAddrIn, AlarmCategoryTypeId.SystemDiagnostics }, 
                { MessageBandType.SfcInfo, AlarmCategoryTypeId.CpuProcessingInformation }    
            };
        }


        /// <summary>
        /// GSDML variant: it maps only three band types, using DiagnosticsEvent instead of
        /// DiagnosticsEventText and the Gsdml processing-information category.
        /// </summary>
        static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesGSDML()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.DiagnosticsMessage,    AlarmCategoryTypeId.DiagnosticsMessage},
                { MessageBandType.DiagnosticsEvent, AlarmCategoryTypeId.DiagnosticEvent},
                { MessageBandType.SfcInfo, AlarmCategoryTypeId.CpuProcessingInformationGsdml }    
            };
        }

        #endregion

        #region constructors

        /// <summary>
        /// Konstruktor 
        /// </summary>
        
        public IDeviceArtigHead(AdapterType adapterType , IStation station, INodeBaseInfo nodeBaseInfo , IModuleContainer container, IServiceProvider serviceProvider) : base(adapterType , station , nodeBaseInfo , container , serviceProvider)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            m_TransferDnnID1 = -1;
            m_TransferDnnID2 = -1;
            m_xIsGSDML = false;
            if (container != null)
            {
                // The cast requires the container to also implement IComponent; otherwise an
                // InvalidCastException is thrown here.
                m_xIsGSDML = ((IComponent)container).IsGSDML();
            }
            // Without a parent node both transfer ids stay at -1, so GetAddressInfo takes its
            // normal path.
            if (nodeBaseInfo != null && nodeBaseInfo.Parent != null)
            {
                GetTransferDnnIDs(nodeBaseInfo.Parent, out m_TransferDnnID1, out m_TransferDnnID2);
            }
        }

        /// <summary>
        /// Walks the coupler station node's children in order, taking the DnnId of the first child
        /// whose subtype matches either virtual PN module name as id1 and of the second as id2,
        /// then stops. Example: children with DnnIds 10 (match), 15 (no match), 20 (match) give id1
        /// = 10 and id2 = 20; a single match leaves id2 at -1.
        /// </summary>
        private void GetTransferDnnIDs(INodeBaseInfo pnpnCouplerStationNode, out int transferDnnID1, out int transferDnnID2)
        {
            int id1 = -1;
            int id2 = -1;
            foreach (INodeBaseInfo childNode in pnpnCouplerStationNode.Children)
            {
                string slaveSubtypName = childNode.Subtype.ToString();
                if (EqualWithInvariantCulture("PnPn.Virtual.PnModule", slaveSubtypName) || EqualWithInvariantCulture("Internal.Virtual.PnModule.PnPn", slaveSubtypName))
                {
                    if (id1 == -1)
                    {
                        id1 = childNode.NodeBase.DnnId;
                    }
                    else
                    {
                        id2 = childNode.NodeBase.DnnId;
                        // Any further matches are ignored once two have been found.
                        break;
                    }
                }
            }
            transferDnnID1 = id1;
            transferDnnID2 = id2;
        }
        #endregion

        #region overrides

        public override bool IsSDiagPNIOChannelErrorsFlat()
        {
            bool ret = false;

            // Only the first child is consulted; with no children, or a child adapter of another
            // type, the result is false.
            if (ComponentInfo != null && ComponentInfo.Children != null && ComponentInfo.Children.Count > 0)
            {
                IDeviceArtigModule adaptedChild = ComponentInfo.Children[0].AssociatedComponent as IDeviceArtigModule;
                if (adaptedChild != null)
                {
                    ret = adaptedChild.IsSDiagPNIOChannelErrorsFlat();
                }
            }

            return ret;
        }
        
        ///<summary>Returns the textlist-id for module without channel errors for this module.</summary>
        ///<returns>id</returns>
        public override int GetNormalTextListId()
        {
            int ret = base.GetNormalTextListId();
            // A negative additional text list id means no extra list is present, so the base id is
            // replaced by 6, or by 8 when the first child reports flat channel errors; with an
            // additional list the base id is kept.
            if (GetAdditonalTextListId() < 0)
            {
                if (IsSDiagPNIOChannelErrorsFlat())
                {
                    ret = 8;
                }
                else
                {
                    ret = 6;
                }
            }
            return ret;
        }

        /// <summary>
        /// Diese Methode liefert für die gesuchte Id eine TexlistenId zurück
        /// </summary>
        /// <param name="actID">zu suchende AlarmCategoryTypeId</param>
        /// <returns>Id</returns>
        public override int GetAlarmTextListId(AlarmCategoryTypeId actID)
        {
            int ret = base.GetAlarmTextListId(actID);

            // Only id 6 is remapped, to 8, for flat channel errors; every other id from the base
            // passes through unchanged.
            if (ret == 6 && IsSDiagPNIOChannelErrorsFlat())
            {
                ret = 8;
            }
            return ret;
        }

        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            ComponentInfoBaseGetAddressReturnValue uebergabeId;
            if (m_TransferDnnID2 >= 0)
            { //es gibt eine zweite Adresse für die 2. Kopplerrichtung
                uebergabeId = GetAddress(m_TransferDnnID2);
            }
            else
            { //normaler Fall, die erste Übergabeadresse wird zuerst abgefragt
              //unbewusst dürfen die Addressen nicht gleich sein, sonst gibt der Lese/Schreibmanager eine Fehlermeldung aus
                uebergabeId = base.GetAddressInfo();
                // ComponentInfo must be non-null here; a missing parent or parent adapter keeps
                // the base address, and only an equal parent address switches to this module's own
                // DnnId.
                INodeBaseInfo sl = ComponentInfo.Parent;
                if (sl != null)
                {
                    IComponent ad = sl.AssociatedComponent;
                    if (ad != null)
                    {
                        ComponentInfoBaseGetAddressReturnValue slotAdr = ad.GetAddressInfo();
                        if (slotAdr.Address == uebergabeId.Address)
                        {
                            uebergabeId = GetAddress(DnnId);
                        }
                    }
                }
            }
            return uebergabeId;
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // Both maps are static and shared by all instances, so modifying the returned
                // dictionary would affect every head adapter.
                return m_xIsGSDML ? s_SupportedMessageTypesGSDML : s_SupportedMessageTypes;
            }
        }


        /// <summary>
        /// Liefert die Anzahl der verschiedenen Eingangskanäle.
        /// </summary>
        /// <returns>Anzahl der Eingangskanäle. Dieser Adapter liefert immer 1.</returns>
        public override int GetChannelCount()
        {
            return 1;
        }
        /// <summary>
        /// Do not use for new development
        /// </summary>
        [Obsolete]
        public override bool IsHeadModule()
        {
            return true;
        }
        #endregion


        /// <summary>
        /// Static initializers run in declaration order before the class is first used, so both
        /// maps exist before any instance reads SupportedMessageTypes.
        /// </summary>
        private static readonly IDictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesGSDML = InternSupportedMessageTypesGSDML();
    }
}
