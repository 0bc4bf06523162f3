using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.Validation;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Class representing adapter for PN modules like the ET 200S.
    /// </summary>
    public class IDeviceArtigModule : DnnModule
    {
        #region private static fields

        /// <summary>
        /// Message types for a submodule without diagnostic channels: channel status and
        /// inconsistent-submodule categories.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.DiagnosticsMessage,    AlarmCategoryTypeId.DiagnosticsMessage},
                { MessageBandType.DiagnosticsEventText, AlarmCategoryTypeId.ChannelStatus},
                { MessageBandType.SysDiagDpSlaveAddrStateOut, AlarmCategoryTypeId.InconsistentSubmoduleOut },
                { MessageBandType.SysDiagDpSlaveAddrStateIn, AlarmCategoryTypeId.InconsistentSubmodule },
                { MessageBandType.SfcInfo, AlarmCategoryTypeId.CpuProcessingInformation }    
            };
        }

        /// <summary>
        /// Used once GetChannelCount() is above 1; it maps to system diagnostics by I/O address.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanal()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.DiagnosticsMessage,    AlarmCategoryTypeId.DiagnosticsMessage},
                { MessageBandType.DiagnosticsEventText, AlarmCategoryTypeId.DiagnosticsEvents},
                { MessageBandType.SysDiagIOAddrOut, AlarmCategoryTypeId.SystemDiagnosticsOut},
                { MessageBandType.SysDiagIOAddrIn, AlarmCategoryTypeId.SystemDiagnostics},
                { MessageBandType.SfcInfo, AlarmCategoryTypeId.CpuProcessingInformation }    
            };
        }
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanal = InternSupportedMessageTypesAndKanal();
        #endregion

        #region private fields
        private bool      m_xIsGSDML;                   //Will indicate that the information will be in GSDML format.

        private bool      m_xHatKanaele;              //channel
        private bool      m_IsStationAddrBaugruppe;
        private bool      m_xVirtualAdressBG;           //virtual adress BG
        private bool      m_xInsideIEPBLink;            //true if module is inside a IEPBLink
        private bool      m_xHasVirtualAdress;
        private bool      m_xHasSubstAdress;
        private bool      m_xIsAddrUebergabeBG;         //true if this module is 991 Addressdata transfer in a virtual adress BG
        private bool      m_xSDiag_PNIOChannelErrorsFlat; //SDiag-PNIOChannelErrors is flat means that for each channel there is one event in SDiag-PNIOChannelErrors

        // Reader to determine the virtual adress BGs
        private ISysDiagGraphReader m_SysDiagGraphReader;
        // Flag to check if initialisation with m_SysDiagGraphReader is still running.
        private bool m_xIsInit;
        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public IDeviceArtigModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
			: base(adapterType, station, nodeBaseInfo, container, serviceProvider)
		{
            if (nodeBaseInfo == null)
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            // The reader is only kept until Init() first runs, and it may be null if the provider
            // has no such service.
            m_SysDiagGraphReader = (ISysDiagGraphReader)serviceProvider.GetService(typeof(ISysDiagGraphReader));
            m_xIsInit = false;
            m_IsStationAddrBaugruppe = false;
            m_xIsGSDML = false;
            if (container != null)
            {
                m_xIsGSDML = ((IComponent)container).IsGSDML();
            }
            // Diagnostics are switched off for modules inside an IEPBLink; see SupportsDiagnostic.
            if (container != null && container.IsIepbLink())
            {
                m_xInsideIEPBLink = true;
            }
            else
            {
                m_xInsideIEPBLink = false;
            }
            m_xHasVirtualAdress = false;
            m_xHasSubstAdress = false;
            m_xSDiag_PNIOChannelErrorsFlat = false;
            // Repeats the check on nodeBaseInfo; a null nodeBaseInfo already threw above.
            if (nodeBaseInfo != null && nodeBaseInfo.NodeBase != null)
            {
                m_xIsAddrUebergabeBG = IsAddrUebergabeBG(nodeBaseInfo);
                // A DnnId of 49152 or more counts as a virtual address. The same limit marks a
                // SystemAddress in IDeviceExternController.
                if (nodeBaseInfo.NodeBase.DnnId >= 49152)
                {
                    m_xHasVirtualAdress = true;
                }
                // A negative SubstAddress means the module has no substitute address.
                if (nodeBaseInfo.SubstAddress >= 0)
                {
                    m_xHasSubstAdress = true;
                }
                m_xSDiag_PNIOChannelErrorsFlat = nodeBaseInfo.NodeBase.IsSDiagPNIOChannelErrorsFlat;
            }
        }
        #endregion

        #region private methods

        ///<summary>Indicates the usage of the SDiag-PNIOChannelErrors range</summary>
        ///<returns>true if the SDiag-PNIOChannelErrors range is flat</returns>
        public override bool IsSDiagPNIOChannelErrorsFlat()
        {
            return m_xSDiag_PNIOChannelErrorsFlat;
        }

        /// <summary>
        /// Lazy, single-run setup. It is deferred until first use and guarded by m_xIsInit, so the
        /// channel count and the virtual-BG check run at most once.
        /// </summary>
        private void Init()
        {
            if (!m_xIsInit)
            {
                // The flag is set before the work is done, so re-entering during initialisation
                // does not repeat it.
                m_xIsInit = true;
                // Exactly one channel, or zero, counts as having no channels.
                if (GetChannelCount() > 1)
                {	// Hat Kanaele
                    m_xHatKanaele = true;
                }
                else
                {
                    m_xHatKanaele = false;
                }

                // Determine wether this module is a part of a virtual TM before we release the SysDiagGraphReader.
                m_xVirtualAdressBG |= PnioDnnModule.IsVirtualAdressBG(m_SysDiagGraphReader, ComponentInfo);
                // The reader is dropped after use; Init must not run its check again, because that
                // would pass null.
                m_SysDiagGraphReader = null;
            }
        }

        #endregion

        #region overrides

        public void SetStationAddrBaugruppe()
        {
            m_IsStationAddrBaugruppe = true;
        }

        /// <summary>
        /// Returns the textlist-id for module without channel errors for this module.
        /// </summary>
        /// <returns>id</returns>
        public override int GetNormalTextListId()
        {
            int ret;
            // Flat modules always use list 8, without consulting the base.
            if (m_xSDiag_PNIOChannelErrorsFlat)
            {
                ret = 8;
            }
            else
            {
                ret = base.GetNormalTextListId();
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

            if (ret == 6 && m_xSDiag_PNIOChannelErrorsFlat)
            {
                ret = 8;
            }
            return ret;
        }

        /// <summary>
        /// Abfrage ob es sich um eine StationAdressBG handelt
        /// </summary>
        /// <returns>true, wenn dies zutrifft</returns>
        public override bool IsStationAddrBaugruppe()
        {
            return m_IsStationAddrBaugruppe;
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // Init must run first because m_xHatKanaele is only set there.
                Init();
                if (m_xHatKanaele)
                {
                    return s_SupportedMessageTypesAndKanal;
                }
                return s_SupportedMessageTypes;
            }
        }

        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            Init();
            return (base.GetAddressInfo());
        }

        /// <summary>
        ///  Check if this adapter supports diagnostic.
        /// </summary>
        /// <returns> True if diagnostic is supported, otherwise false.</returns>
        public override bool SupportsDiagnostic()
        {
            Init();
            // A GSDML module with a virtual address and no substitute address gets no diagnostics.
            if (m_xHasVirtualAdress && m_xIsGSDML && !m_xHasSubstAdress)
            {
                return false;
            }
            // Virtual address BGs, whether detected in Init or set through SetToVirtualAdressBG,
            // and modules inside an IEPBLink also get no diagnostics.
            if (m_xVirtualAdressBG || m_xInsideIEPBLink)
            {
                return false;
            }
            return (base.SupportsDiagnostic());
        }

        /// <summary>
        /// set the Modul "virtualAddressBG"
        /// </summary>
        public void SetToVirtualAdressBG()
        {
            // If this is called before Init, Init later keeps the flag set regardless of the graph
            // reader's result.
            m_xVirtualAdressBG = true;
        }

        /// <summary>
        ///  Check if this adapter is a "ET200S-IM 191SUBFM-991" - Module
        /// </summary>
        /// <param name="nodeBaseInfo">connectedNode</param>
        /// <returns>true , if </returns>
        public static bool IsAddrUebergabeBG(INodeBaseInfo nodeBaseInfo)
        {
            bool ret = false;
            if (nodeBaseInfo != null && nodeBaseInfo.Peripherie == Peripherie.NormalPeripherie)
            {
                IRSEDeviceItemType devItemType = nodeBaseInfo.DeviceItemType; 
                // This is a plain submodule: it must not be a port or an interface submodule, and
                // its periphery must be NormalPeripherie.
                if (devItemType != null && devItemType.Submodule && !(devItemType.Port) && !(devItemType.InterfaceSubmodule))
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the number of channels for this module.
        /// </summary>
        /// <returns>nediagnostic channels supported by HW.</returns>
        public override int GetChannelCount()
        {
            // Returns 0 when there is no node information, which Init treats as having no
            // channels.
            int retCount = 0;
            if (ComponentInfo != null && ComponentInfo.NodeBase != null)
            {
                retCount = ComponentInfo.NodeBase.IdentDataMaxChannelDiagnostics;
            }
            return retCount;
        }

        #endregion
    }
}
