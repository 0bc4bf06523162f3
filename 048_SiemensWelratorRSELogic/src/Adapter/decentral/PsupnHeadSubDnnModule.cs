/*
 * Models a module under a parent DNN node and chooses which of three static message-type maps
 * applies to it. The flat map wins when the node sets SDiagPNIOChannelErrorsFlat. Otherwise, the
 * channel map applies when the module has more than one channel, and the plain map applies in all
 * other cases. The constructor fixes the flags known from the node: IEPB-link membership, having
 * no children inside such a link, the flat-diagnostic flag and the parent's DnnId. The channel
 * count is read lazily by Init on the first call to SupportedMessageTypes, GetAddressInfo or
 * SupportsDiagnostic. The address is derived from the parent's DnnId by value range.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.Adapter;
using System.Collections.Generic;
using System;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
 public class PsupnHeadSubDnnModule : DnnModule
 {

  /// <summary>
  /// Liefert den unterstützten Meldungstypen, der DNN-Baugruppe, als Dictionary.
  /// </summary>
  static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
   {
   return new Dictionary<MessageBandType, AlarmCategoryTypeId>() 
         {
            {MessageBandType.Ibcd,               AlarmCategoryTypeId.D1_GENERIC_MODULE_ADDRESS},
            {MessageBandType.Ready,              AlarmCategoryTypeId.D13_PSUPN_KANAL},
            {MessageBandType.ModuleOutOfService, AlarmCategoryTypeId.D17_GENERIC_OUT_OF_SERVICE},
            {MessageBandType.ModuleOnLine,       AlarmCategoryTypeId.D14_PSUPN_KANAL},
          {MessageBandType.DiagnoseMessage, AlarmCategoryTypeId.ET200SP_DPV1  }
   };
  }
  static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanal()
  {
   return new Dictionary<MessageBandType, AlarmCategoryTypeId>() 
         {
            {MessageBandType.Ibcd,            AlarmCategoryTypeId.D1_GENERIC_MODULE_ADDRESS},
          {MessageBandType.Ready,           AlarmCategoryTypeId.D10},
          {MessageBandType.DiagnoseMessage, AlarmCategoryTypeId.ET200SP_DPV1  },
          {MessageBandType.OnLine,          AlarmCategoryTypeId.K1_GENERIC_KANAL_USER},
          {MessageBandType.OutOfService,    AlarmCategoryTypeId.K4_GENERIC_KANAL}
   };
  }
  static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanalFlat()
  {
   return new Dictionary<MessageBandType, AlarmCategoryTypeId>() 
         {
            {MessageBandType.Ibcd,            AlarmCategoryTypeId.D1_GENERIC_MODULE_ADDRESS},
          {MessageBandType.Ready,           AlarmCategoryTypeId.D8R},
          {MessageBandType.OnLine,          AlarmCategoryTypeId.D9R},
          {MessageBandType.OutOfService,    AlarmCategoryTypeId.D18R},
          {MessageBandType.DiagnoseMessage, AlarmCategoryTypeId.D2R_K10  }
   };
  }
  /// <summary>
  /// Liefert den unterstützten Meldungstypen, der DNN-Baugruppe, als Dictionary.
  /// </summary>
  static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
  static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanal = InternSupportedMessageTypesAndKanal();
  static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanalFlat = InternSupportedMessageTypesAndKanalFlat();
  /// <summary>
  /// Holds the parent's DnnId, or ushort.MaxValue when there is no parent node, which places the
  /// address in the Peripherie range.
  /// </summary>
  readonly ushort m_ParentDNNID;
  bool m_xHatKanaele;
  bool m_IsStationAddrBaugruppe;
  /// <summary>
  /// True when the container reports itself as an IEPB link.
  /// </summary>
  readonly bool m_xInsideIEPBLink;
  /// <summary>
  /// True only inside an IEPB link with a non-null, empty child list; it makes GetHierarchy return
  /// ModManual.
  /// </summary>
  readonly bool m_xIsMPIDPInSideIEPBLinkWithoutChilds;
  readonly bool m_xSDiag_PNIOChannelErrorsFlat;
  /// <summary>
  /// Guards Init so the channel count is read only once per instance.
  /// </summary>
  bool m_xIsInit;

  /// <summary>
  /// Constructor for an instance.
  /// </summary>
  public PsupnHeadSubDnnModule(
   AdapterType adapterType,
   IStation station,
   INodeBaseInfo nodeBaseInfo,
   IModuleContainer container,
   IServiceProvider serviceProvider)
   : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
  {
   if (nodeBaseInfo == null)
   {
    throw new ArgumentNullException("nodeBaseInfo");
   }
   m_xIsInit                = false;
   m_IsStationAddrBaugruppe = false;

   if (container != null && container.IsIepbLink())
   {
    m_xInsideIEPBLink = true;
   }
   else
   {
    m_xInsideIEPBLink = false;
   }

   m_xSDiag_PNIOChannelErrorsFlat = false;
   if (nodeBaseInfo != null)
   {
    m_xIsMPIDPInSideIEPBLinkWithoutChilds = false;
    if (m_xInsideIEPBLink)
    {
     // A null child list leaves the flag false, just like a non-empty one.
     if (nodeBaseInfo.Children!=null && nodeBaseInfo.Children.Count==0)
     {
      m_xIsMPIDPInSideIEPBLinkWithoutChilds = true;
     }
    }

    if (nodeBaseInfo.NodeBase != null)
    {
     m_xSDiag_PNIOChannelErrorsFlat = nodeBaseInfo.NodeBase.IsSDiagPNIOChannelErrorsFlat;
    }

    m_ParentDNNID = UInt16.MaxValue;
    if (nodeBaseInfo?.Parent?.NodeBase != null)
    {
     m_ParentDNNID = nodeBaseInfo.Parent.NodeBase.DnnId;
    }
   }
  }

  void Init()
  {
   if (!m_xIsInit)
   {
    m_xIsInit = true;
    // The flag is set before GetChannelCount runs, so a re-entrant call does not recompute. Zero
    // channels and one channel both count as having no channels.
    if (GetChannelCount()>1)
    {
     m_xHatKanaele = true;
    }
    else
    {
     m_xHatKanaele = false;
    }
   }
  }

  /// <summary>
  /// Liefert den Wert von <seealso cref="RseProperties.SDDIC.SDiag_PNIOChannelErrorsFlat"/>.
  /// </summary>
  /// <returns>true, SDiag_PNIOChannelErrorsFlat wird für das Modul gesetzt.</returns>
  public override bool IsSDiagPNIOChannelErrorsFlat()
  {
   return m_xSDiag_PNIOChannelErrorsFlat;
  }

  /// <summary>
  /// Gibt an, ob die Moduladresse mittels Baugruppenträgernummer und Steckplatznummer oder über die Stationsadresse referenziert wird.
  /// </summary>
  public override bool IsStationAddrBaugruppe()
  {
   return m_IsStationAddrBaugruppe;
  }

  /// <summary>
  /// Unterstützte Meldungstypen
  /// </summary>
  internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
  {
   get 
   { 
    Init();
    // The flat setting takes precedence, so the channel count is ignored for flat modules.
    if (m_xSDiag_PNIOChannelErrorsFlat)
    {
     return s_SupportedMessageTypesAndKanalFlat;
    }
    else
    {
     if (m_xHatKanaele)
     {
      return s_SupportedMessageTypesAndKanal;
     }
     else
     {
      return s_SupportedMessageTypes;
     }
    }
   }
  }

  /// <summary>
  /// Liefert die Adressinformationen für das <see cref="IComponent"/>.
  /// </summary>
  /// <returns></returns>
  public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
  {
   Init();
   ComponentInfoBaseGetAddressReturnValue returnValue;
   // Example: 0x1234 gives Input, 0x9000 gives Output, and 0xC000 or the default 0xFFFF gives
   // Peripherie.
   if (m_ParentDNNID < 0x8000) // Eingabe
   {
    returnValue = new ComponentInfoBaseGetAddressReturnValue(m_ParentDNNID, AddressType.Input);
   }
   else if (m_ParentDNNID < 0xC000) // Ausgabe
   {
    returnValue = new ComponentInfoBaseGetAddressReturnValue(m_ParentDNNID, AddressType.Output);
   }
   else // Peripherie
   {
    returnValue = new ComponentInfoBaseGetAddressReturnValue(m_ParentDNNID, AddressType.Peripherie);
   }

   return returnValue;
  }

  /// <summary>
  /// Liefert die Hierarchiegruppe des IComponent.
  /// </summary>
  /// <returns></returns>
  public override HierarchyLevel GetHierarchy()
  {
   HierarchyLevel returnHierarchyLevel;
   // Modules inside an IEPB link without children are placed at ModManual instead of the base
   // hierarchy.
   if (m_xIsMPIDPInSideIEPBLinkWithoutChilds)
   {
    returnHierarchyLevel=HierarchyLevel.ModManual;
   }
   else
   {
    returnHierarchyLevel=base.GetHierarchy();
   }
   return returnHierarchyLevel;
  }

  /// <summary>
  /// Gibt zurück, ob für das <see cref="IComponent"/> eine Herstellerspezifischen Diagnose benutzt wird.
  /// </summary>
  public override bool SupportsDiagnostic()
  {
   // Runs Init first so the channel flag is set before the base class answers.
   Init();
   return base.SupportsDiagnostic();
  }

  /// <summary>
  /// Überprüft ob das Modul eine GSDML mit mehr als einem Diagnosebasiswert besitzt. 
  /// </summary>
  public override bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly()
  {
   bool result = false;
   // Asks the parent's component; without a parent or an associated component, the result is
   // false.
   if (ComponentInfo != null && ComponentInfo.Parent != null)
   {
    IComponent container = ComponentInfo.Parent.AssociatedComponent;
    if (container != null)
    {
     result = container.IsPNIOModulHeraGsdmlWith1WBaseValueOnly();
    }
   }
   return result;
  }

  /// <summary>
  /// Überprüft ob das <see cref="IComponent"/> die Vorraussetzungen erfüllt um als Headmodul behandelt zu werden.
  /// </summary>
  public override bool IsHeadModule()
  {
   // This module type never counts as a head module.
   return false;
  }
 }
}
