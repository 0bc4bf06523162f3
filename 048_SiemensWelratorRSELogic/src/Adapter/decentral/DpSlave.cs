/*
 * Answers the alarm and message logic's questions about a DP slave node: its text list ids, vendor
 * diagnostic support, address, alarm modes, system id, bus address and supported message types.
 * The constructor reads the fixed facts once: whether the order id marks an ET200M device, the
 * slave type, and whether the parent is an IEPBMasterSystem. The vendor text list id is looked up
 * lazily from the children through an ISysDiagGraphReader and cached, and IsGSDML,
 * GetNormalTextListId and the vendor diagnostic check all build on it. The vendor diagnostic
 * answer is cached in two fields. SupportsDiagnostic and IsPNIOModulHeraGsdmlWith1WBaseValueOnly
 * share those fields, so whichever runs first computes the value.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.Tags;
using Siemens.Welrator.Rse.Logic.Hardware;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
 /// <summary>
 /// Eigenschaften des DP-Slaves.
 /// </summary>
 public class DpSlave : ModuleContainer
 {
  #region Member
  /// <summary>
  /// Kept so ISysDiagGraphReader can be resolved on demand; when it is null, the child lookups give
  /// -1 or false.
  /// </summary>
  private IServiceProvider m_ServiceProvider = null;
  private bool m_xIsOnIEPBMasterSystem;
  /// <summary>
  /// When true, the vendor diagnostic check returns false whatever the children report.
  /// </summary>
  private bool m_xIsET200M;
  private RseSlaveType m_SlaveType;
  /// <summary>
  /// Cached result of IsSupportsDiagnosticHerstellerspezifischeDiagnose; it is only meaningful once
  /// the flag below is true.
  /// </summary>
  private bool m_xSupportsDiagnosticHerstellerspezifischeDiagnose;
  private bool m_xIsInitSupportsDiagnosticHerstellerspezifischeDiagnose;
  /// <summary>
  /// -2 means not computed yet, -1 means no child supplied an id, and 0 or more is the id found.
  /// </summary>
  private int m_iAdditonalTextListIdOrMinus2;
  #endregion


  /// <summary>
  /// Liefert den unterstützten Meldungstypen, des DP-Slaves, als Dictionary.
  /// </summary>
  static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
  {
   // Builds a new dictionary on each call; the static field below calls it once, so all slaves
   // share one instance.
   return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
         {
          { MessageBandType.Ibcd,                  AlarmCategoryTypeId.DP_SLAVE    } ,// D2_GENERIC_0_TMPL_RACK
          { MessageBandType.VendorDiagnoseMessage, AlarmCategoryTypeId.ET200SP_DP  } // D3_GENERIC_DPMASTER_SLAVE_HERSTELLERSPEZIFISCHE_DIAGNOSE
         };
  }

  /// <summary>
  /// Liefert den unterstützten Meldungstypen, des DP-Slaves, als Dictionary.
  /// </summary>
  static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

  /// <summary>
  /// Constructor zum Erstellen einer Instanz.
  /// <seealso cref="CreateModule"/>
  /// </summary>
  public DpSlave(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
   : base(adapterType, station, nodeBaseInfo, serviceProvider)
  {
   // The base constructor has already received the argument; this check only guards the reads of
   // NodeBase that follow.
   if (nodeBaseInfo == null)
   {
    throw new ArgumentNullException("nodeBaseInfo");
   }
   m_ServiceProvider               = serviceProvider;
   // -2 is kept apart from -1 so that a failed lookup (-1) is cached and not repeated on later
   // calls.
   m_iAdditonalTextListIdOrMinus2  = -2;

   m_xIsET200M = false;
   // Without a NodeBase or an order id the slave counts as not ET200M.
   if (nodeBaseInfo.NodeBase != null)
   {
    string ident = nodeBaseInfo.NodeBase.IdentDataOrderId;
    if (ident != null)
    {
     m_xIsET200M = HWCheck.DpSlaveIsET200M(ident);
    }
   }
   m_SlaveType    = HWCheck.GetSlaveType(nodeBaseInfo);
   // Evaluated once here, so a later change of the parent is not reflected in
   // ClassicLinkInterfaces or the diagnostic check.
   m_xIsOnIEPBMasterSystem = IsOnIEPBMasterSystem();

   // The cache starts empty; the first caller of either diagnostic method fills it.
   m_xSupportsDiagnosticHerstellerspezifischeDiagnose             = false;
   m_xIsInitSupportsDiagnosticHerstellerspezifischeDiagnose       = false;
  }

  /// <summary>
  /// Returns true only when ComponentInfo and its Parent exist and the parent's associated
  /// component is an IEPBMasterSystem; any missing link gives false.
  /// </summary>
  private bool IsOnIEPBMasterSystem()
  {
   bool xIsOnIEPBMasterSystem = false;
   if (ComponentInfo != null)
   {
    INodeBaseInfo parent = ComponentInfo.Parent;
    if (parent != null)
    {
     xIsOnIEPBMasterSystem = (parent.AssociatedComponent is IEPBMasterSystem);
    }
   }
   return xIsOnIEPBMasterSystem;
  }

  public override int GetAdditonalTextListId()
  {
   // Only the sentinel triggers a lookup, so -1 and real ids are returned directly on later calls.
   if (m_iAdditonalTextListIdOrMinus2 == -2 )
   {
    INodeBaseInfo nodeBaseInfo = ComponentInfo;
    if (nodeBaseInfo != null)
    {
     // Example: children reporting -1, 5 and 7 give 5, because the scan stops at the first
     // non-negative id.
     m_iAdditonalTextListIdOrMinus2 = GetAdditonalTextListIdFromChilds( nodeBaseInfo );
    }
    else
    {
     m_iAdditonalTextListIdOrMinus2 = base.GetAdditonalTextListId();
    }
   }
   return m_iAdditonalTextListIdOrMinus2;
  }

  public override bool IsGSDML()
  {
   bool xIsGSDML;
   // A slave counts as GSDML exactly when some vendor text list id of 0 or more was found.
   if (GetAdditonalTextListId() >= 0)
   {
    xIsGSDML = true;
   }
   else
   {
    xIsGSDML = false;
   }

   return xIsGSDML;
  }

  /// <summary>
  /// Scans the children in order and returns the first id of 0 or more; it returns -1 when no
  /// reader is available or no child has an id.
  /// </summary>
  int GetAdditonalTextListIdFromChilds(INodeBaseInfo componentInfo)
  {
   ISysDiagGraphReader sysDiagGraphReader;
   if (m_ServiceProvider != null)
   {
    sysDiagGraphReader=(ISysDiagGraphReader) m_ServiceProvider.GetService(typeof(ISysDiagGraphReader));
   }
   else
   {
    sysDiagGraphReader=null;
   }

   int iResult = -1;
   // wenn ein sysDiagGraphReader bereitgestellt wird, dann ...
   if (sysDiagGraphReader != null)
   {
    // dann besorgen wir uns die AdditonalTextListId von den Kindern.
    foreach (INodeBaseInfo child in componentInfo.Children)
    {
     int iTextListId = sysDiagGraphReader.GetVendorTextListId(child);
     if (iTextListId >= 0)
     {
      iResult = iTextListId;
      break;
     }
    }
   }
   return iResult;
  }

  public override CLinkInfos ClassicLinkInterfaces
  {
   get
   {
    CLinkInfos cLinkInfos = base.ClassicLinkInterfaces;
    // On an IEPB master system the base flags are replaced entirely, not combined.
    if (m_xIsOnIEPBMasterSystem)
    {
     cLinkInfos = CLinkInfos.HasIepbLinkInformation;
    }
    return cLinkInfos;
   }
  }

  public override int GetNormalTextListId()
  {
   int iTextListId;
 
   bool xIsDPV0 = false;
   // The DPV0 check applies only to S5Slave types; other slave types never get the replacement
   // below.
   if (this.m_SlaveType == RseSlaveType.S5Slave && this.IsDPV0())
   {
    xIsDPV0 = true;
   }

   iTextListId = base.GetNormalTextListId();

   // The base id is replaced only when no vendor text list exists and the slave is an S5Slave with
   // DPV0 alarm modes.
   if (this.GetAdditonalTextListId() < 0 && xIsDPV0)
   {
    iTextListId = 03;
   }
     
   return iTextListId;
  }

  public override bool SupportsDiagnostic(
   DiagnosticAttributesClassics diagnosticAttributesClassics)
  {
   bool xResult;
   // Only the vendor-specific diagnostic attribute has its own logic; all other attributes go to
   // the base class.
   if (diagnosticAttributesClassics != DiagnosticAttributesClassics.HerstellerspezifischeDiagnose)
   {
    xResult = base.SupportsDiagnostic(diagnosticAttributesClassics);
   }
   else
   {
    // hier ein Cacheing machen
    if (!m_xIsInitSupportsDiagnosticHerstellerspezifischeDiagnose)
    {
     // Fills the cache that IsPNIOModulHeraGsdmlWith1WBaseValueOnly shares.
     m_xSupportsDiagnosticHerstellerspezifischeDiagnose       = IsSupportsDiagnosticHerstellerspezifischeDiagnose();
     m_xIsInitSupportsDiagnosticHerstellerspezifischeDiagnose = true;
    }
    xResult = m_xSupportsDiagnosticHerstellerspezifischeDiagnose;
   }

   return xResult;
  }

  /// <summary>
  /// ET200M slaves give false. Other slaves give true when a vendor text list exists, on the slave
  /// itself or on any child, and the slave is not on an IEPB master system.
  /// </summary>
  bool IsSupportsDiagnosticHerstellerspezifischeDiagnose()
  {
   bool result;
   bool isGSDUsedByFirstChildBool = false;
   if (m_xIsET200M)
   {
    result = false;
   }
   else
   {
    bool xIsOnIEPBMasterSystem = m_xIsOnIEPBMasterSystem;
    if (GetAdditonalTextListId() >= 0)
    {
     isGSDUsedByFirstChildBool = true;
    }
    else
    {
     isGSDUsedByFirstChildBool = IsGSDUsedByOneOrMoreChildren(ComponentInfo);
    }
    result = isGSDUsedByFirstChildBool && !xIsOnIEPBMasterSystem;
   }

   return result;
  }

  bool IsGSDUsedByFirstChild(Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo componentInfo)
  {
   bool xIsGSDUsedByFirstChild = false;
   INodeBaseInfo firstChild = Siemens.Welrator.Rse.Logic.Adapter.Component.GetFirstChild(componentInfo);
   if (firstChild != null)
   {
    IComponent component = firstChild.AssociatedComponent;
    if (component != null)
    {
     if (component.GetAdditonalTextListId() >= 0)
     {
      xIsGSDUsedByFirstChild = true;
     }
    }
   }
   return xIsGSDUsedByFirstChild;
  }
  
  /// <summary>
  /// Does the same child scan as GetAdditonalTextListIdFromChilds, but only reports whether some
  /// child has an id of 0 or more.
  /// </summary>
  bool IsGSDUsedByOneOrMoreChildren(Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo componentInfo)
  {
   ISysDiagGraphReader sysDiagGraphReader;
   if (m_ServiceProvider != null)
   {
    sysDiagGraphReader=(ISysDiagGraphReader)m_ServiceProvider.GetService(typeof(ISysDiagGraphReader));
   }
   else
   {
    sysDiagGraphReader=null;
   }
   
   bool iResult = false;
   // wenn ein sysDiagGraphReader bereitgestellt wird, dann ...
   if (sysDiagGraphReader != null)
   {
    // dann besorgen wir uns die AdditonalTextListId von den Kindern.
    foreach (INodeBaseInfo child in componentInfo.Children)
    {
     int iTextListId = sysDiagGraphReader.GetVendorTextListId(child);
     if (iTextListId >= 0)
     {
      iResult = true;
      break;
     }
    }
   }
   return iResult;
  }

  public override bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly()
  {
   bool result = false;
   // Fills the same cache as SupportsDiagnostic, so the result does not depend on which method is
   // called first.
   if (!m_xIsInitSupportsDiagnosticHerstellerspezifischeDiagnose)
   {
    m_xSupportsDiagnosticHerstellerspezifischeDiagnose       = IsSupportsDiagnosticHerstellerspezifischeDiagnose();
    m_xIsInitSupportsDiagnosticHerstellerspezifischeDiagnose = true;
   }
   // Returns true only when vendor diagnostic is supported and the subtype string matches the one
   // compared here; a missing ComponentInfo or Subtype gives false.
   if (m_xSupportsDiagnosticHerstellerspezifischeDiagnose && ComponentInfo != null && ComponentInfo.Subtype != null)
   {
    string strSubtype = ComponentInfo.Subtype.ToString();
    result = DnnModule.EqualWithInvariantCulture("ET200SP.Device", strSubtype);
   }
   return result;
  }

  /// <summary>
  /// True when the subtype string matches either of the two device strings, using DnnModule's
  /// invariant-culture comparison.
  /// </summary>
  bool IsDALRILINMotorStarterDevice()
  {
   bool result = false;
   if (ComponentInfo != null && ComponentInfo.Subtype != null)
   {
    string strSubtype = ComponentInfo.Subtype.ToString();
    result = DnnModule.EqualWithInvariantCulture("M200D.Device", strSubtype) || DnnModule.EqualWithInvariantCulture("DSStarter.Device", strSubtype);
   }
   return result;
  }

  /// <summary>
  /// Liefert die Adressinformationen für das IComponent.
  /// </summary>
  /// <returns></returns>
  public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
  {
   ComponentInfoBaseGetAddressReturnValue result = base.GetAddressInfo();
   // For DALRILIN motor starters the address comes from the first child's LogicalAddress0 and is
   // used only when it is 0 or more; otherwise the base address info stays in place.
   if (IsDALRILINMotorStarterDevice())
   {
    INodeBaseInfo firstChild = Siemens.Welrator.Rse.Logic.Adapter.Component.GetFirstChild(ComponentInfo);
    if (firstChild != null)
    {
     int baseAddress = GetFirstBaseAddress(firstChild);
     if (baseAddress >=0)
     {
      result = DnnModule.GetAddress(baseAddress);
     }
    }
   }
   return result;
  }

  /// <summary>
  /// Returns -1 when the child or its NodeBase is missing, so GetAddressInfo keeps the base
  /// address.
  /// </summary>
  int GetFirstBaseAddress(INodeBaseInfo child)
  {
   int iResult = -1;
   if(child!=null && child.NodeBase!=null)
   {
    iResult = child.NodeBase.LogicalAddress0;
   }
   return iResult;
  }

  /// <summary>
  /// Liefert die einem IComponent zugeordneten SlaveAlarmModi.
  /// </summary>      
  /// <returns></returns>
  public override SlaveAlarmModes GetSlaveAlarmMode()
  {
   // Without node data the slave reports no alarm modes, and IsDPV0 then treats it as DPV0.
   SlaveAlarmModes result = SlaveAlarmModes.None;
   if (ComponentInfo!=null && ComponentInfo.NodeBase != null)
   {
    result = ComponentInfo.NodeBase.AlarmModes;
   }
   return result;
  }

  /// <summary>
  /// Liefert den Proxy Systemidentifikatoren für die Tags basierend auf diesem Meldeobjekt.
  /// </summary>
  /// <param name="redundant">Bestimmt ob die Verdrahtung mehrfach vorliegt.</param>
  /// <returns>Systemtkennung</returns>
  public override int GetSystemId(bool redundant)
  {
   int proxyId;
   // A non-redundant slave takes the system id from its parent IoSystem. A redundant slave always
   // gets 0.
   if (!redundant)
   {
    IoSystem parent = ComponentInfo.Parent.AssociatedComponent as IoSystem;
    if (parent != null)
    {
     proxyId= parent.GetSystemId(redundant);
    }
    else
    {
     // A parent that is not an IoSystem raises an assertion and falls back to 0.
     Siemens.Welrator.Rse.RseHelper.Assert(false, "Workaround for ISlave without Mastersytem is aktiv");
     proxyId = 0;
    }
   }
   else
   {
    proxyId = 0;
   }
   return proxyId;
  }

  /// <summary>
  /// Liefert die Profibusadresse des DPSlave innerhalb des Mastersystems.
  /// </summary>
  /// <returns>Profibusadresse</returns>
  public override int GetProfibusAddress()
  {
   // -1 signals that no node data exists to read a bus address from.
   int result = -1;
   if (ComponentInfo != null && ComponentInfo.NodeBase != null)
   {
    result = ComponentInfo.NodeBase.PBPhysicalAddress;
   }
   return result;
  }

  /// <summary>
  /// Liefert den unterstützten Meldungstypen, des DP-Slaves, als Dictionary.
  /// </summary>
  internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
  {
   get
   {
    // Returns the same static dictionary for every slave, whatever its state.
    return s_SupportedMessageTypes;
   }
  }

  /// <summary>
  /// Überprüft anhand der Alarmmodi, ob es sich um einen DPV0-Slave handelt.
  /// </summary>
  public bool IsDPV0()
  {
   // DPV0 means neither the PO flag nor the Status flag is set. For example, None gives true, and
   // a mode that contains AlarmTypeStatus gives false.
   bool xIsDPV0 = true;
   SlaveAlarmModes slaveAlarmModes = this.GetSlaveAlarmMode();
   if ((slaveAlarmModes & SlaveAlarmModes.AlarmTypePO) != SlaveAlarmModes.None)
   {
    xIsDPV0 = false;
   }
   if ((slaveAlarmModes & SlaveAlarmModes.AlarmTypeStatus) != SlaveAlarmModes.None)
   {
    xIsDPV0 = false;
   }
   return xIsDPV0;
  }
 }
} // namespace
