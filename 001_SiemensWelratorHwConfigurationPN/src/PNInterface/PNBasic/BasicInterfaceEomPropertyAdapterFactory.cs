/*
 * Exposes selected attributes of one config object as named property adapters, each built from
 * getter and setter handlers that read and write attributes through AttributeAccess.
 * GetAllPropertyAdapterNames filters the offered names using the object's attributes and the
 * central flag fixed at construction. GetAllPropertyAdapterNamesForPriority returns all seven
 * names unfiltered. GetPropertyAdapter turns one name into an adapter with its type, handlers,
 * read-only state and priority. Some handlers invert the stored value or reject a write.
 * Keep-alive writes are checked by reading the attribute back and restoring it on mismatch.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic
{
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.Model;
  using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Roles;
  using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using system = System;
  using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.HighNetload;
  
  /// <summary>
  /// The property adapter factory for the Pn IF
  /// </summary>
  internal class BasicInterfaceEomPropertyAdapterFactory : Openness.BaseEomPropertyAdapterFactory
  {
    #region Private Constants

    /// <summary>
    /// These strings are the switch cases in GetPropertyAdapter and the entries of both name lists,
    /// so renaming one changes the name callers must look up.
    /// </summary>
    const string s_IECV22LLDPMode = "IECV22LLDPMode";
    protected const string s_DiagnosticInterruptsForCommErrors = "DiagnosticsCommunicationError";
    protected const string s_LoadLimitation = "LoadLimitation";
    protected const string s_KeepAlivesInterval = "KeepAlivesInterval";
    protected const string s_InterfaceOperatingMode = "InterfaceOperatingMode";
    protected const string s_Label = "Label";
    protected const string s_PnIoKeepARAtError = "MaintainCommunicationDuringNetworkFaults";

    /// <summary>
    /// Priority passed to each adapter: Label and InterfaceOperatingMode get 999, all others 3000.
    /// </summary>
    const int s_IECV22LLDPModePriorityNumber = 3000;
    protected const int s_DiagnosticInterruptsForCommErrorsPriorityNumber = 3000;
    protected const int s_LoadLimitationPriorityNumber = 3000;
    protected const int s_KeepAlivesIntervalPriorityNumber = 3000;
    protected const int s_InterfaceOperatingModePriorityNumber = 999;
    protected const int s_LabelPriorityNumber = 999;
    protected const int s_PnIoKeepARAtErrorPriorityNumber = 3000;
    protected const int s_MillisecondsToNanoSecondsFactor = 1000000;
    protected const int s_SendClockSetFactor = 32;
    protected const uint s_SendClockGetFactor = 31250;

    #endregion

    #region Private/Protected Properties and Fields

    /// <summary>
    /// Object that every handler reads and writes. It is set once in the constructor and never
    /// replaced.
    /// </summary>
    private IConfigBase m_CurrentObject;
    /// <summary>
    /// Gates the diagnostic, keep-AR, load limitation and keep-alive names in
    /// GetAllPropertyAdapterNames.
    /// </summary>
    private bool m_IsCentral;

    protected IConfigBase CurrentObject
    {
      get { return m_CurrentObject; }
    }

    #endregion

    #region Constructors

    public BasicInterfaceEomPropertyAdapterFactory(IConfigBase currentObject, bool isCentral)
    {
      m_CurrentObject = currentObject;
      m_IsCentral = isCentral;
    }

    #endregion

    #region Overriden Methods

    /// <summary>
    /// Returns a collection of the names of all property adapters.
    /// </summary>
    /// <returns>Collection of the names of all property adapters</returns>
    public override IList<string> GetAllPropertyAdapterNames()
    {
      // Label and operating mode are offered for every object, whatever its attributes or central
      // flag.
      List<string> listOfPropertyAdapter = new List<string>()
      {
        s_Label,
        s_InterfaceOperatingMode
      };

      // Offered unless PnParameterizationDisallowed reads true; an unreadable attribute defaults
      // to false, so the name is offered.
      if (IsPdevInterface())
      {
        listOfPropertyAdapter.Add(s_IECV22LLDPMode);
      }

      // Non-central interfaces get none of the following four names.
      if (m_IsCentral)
      {
        listOfPropertyAdapter.Add(s_DiagnosticInterruptsForCommErrors);

        // Offered when the PnIoKeepARAtError attribute can be read at all, whatever its value.
        if (IsPnIoKeepARAtErrorSupported())
        {
          listOfPropertyAdapter.Add(s_PnIoKeepARAtError);
        }

        // Both attributes must read true. A missing attribute defaults to false and hides the
        // name.
        if (IsLoadLimitationSupported() && IsLoadLimitationVisible())
        {
          listOfPropertyAdapter.Add(s_LoadLimitation);
        }

        // Depends only on whether PnTcpKeepAlive has attribute properties, not on its value.
        if (IsTcpKeepAliveSupported())
        {
          listOfPropertyAdapter.Add(s_KeepAlivesInterval);
        }
      }
      return listOfPropertyAdapter;
    }

    /// <summary>
    /// Returns a collection of the names of all available properties.
    /// </summary>
    /// <returns>Collection of the names of all available properties</returns>
    public override IList<string> GetAllPropertyAdapterNamesForPriority()
    {
      // No attribute or central checks here. A name can be listed even when
      // GetAllPropertyAdapterNames leaves it out.
      List<string> listOfPropertyAdapter = new List<string>()
      {
        s_Label,
        s_InterfaceOperatingMode,
        s_IECV22LLDPMode,
        s_DiagnosticInterruptsForCommErrors,
        s_LoadLimitation,
        s_KeepAlivesInterval,
        s_PnIoKeepARAtError
      };

      return listOfPropertyAdapter;
    }

    /// <summary>
    /// Gets a PropertyAdapter for the given device item class and name
    /// </summary>
    /// <param name="name">Name of the Property Adapter</param>
    /// <returns>PropertyAdapter for the given device item class and name</returns>
    public override IPropertyAdapter GetPropertyAdapter(string name)
    {
      // A name matching no case falls through the switch and returns null.
      IPropertyAdapter propertyAdapter = null;

      switch (name)
      {
        case s_Label:
          {
            // No setter is given and the adapter is read-only, so the label can only be read.
            propertyAdapter = CreatePropertyAdapter(this, m_CurrentObject, name, typeof(string),
                                                    GetHandlerLabel, null, 
                                                    true, s_LabelPriorityNumber);
            break;
          }
        case s_InterfaceOperatingMode:
          {
            // Read-only when fewer than two modes are supported. For example, one listed mode or
            // an unreadable enumeration (count 0) blocks writes.
            propertyAdapter = CreateEnumPropertyAdapter(this, m_CurrentObject, name, typeof(int),
                                                        "Siemens.Engineering.HW.InterfaceOperatingModes", GetHandlerInterfaceOperatingMode,
                                                        SetHandlerInterfaceOperatingMode, 
                                                        (GetSupportedOperatingModes().Count < 2), s_InterfaceOperatingModePriorityNumber,
                                                        true);
            break;
          }
        case s_DiagnosticInterruptsForCommErrors:
          {
            // Always writable; the value is inverted when stored.
            propertyAdapter = CreatePropertyAdapter(this, m_CurrentObject, name, typeof(bool),
                                                    GetHandlerDiagnosticInterruptsForCommErrors,
                                                    SetHandlerDiagnosticInterruptsForCommErrors, 
                                                    false, s_DiagnosticInterruptsForCommErrorsPriorityNumber);
            break;
          }
        case s_IECV22LLDPMode:
          {
            // Read-only unless PnLLDPNoDSupported reads true.
            propertyAdapter = CreatePropertyAdapter(this, m_CurrentObject, name, typeof(bool),
                                                    GetHandlerIECV22LLDPMode, 
                                                    SetHandlerIECV22LLDPMode, 
                                                    !IsLLDPNoDSupported(), s_IECV22LLDPModePriorityNumber);
            break;
          }
        case s_LoadLimitation:
          {
            // Read-only exactly when the interface has central IO communication.
            propertyAdapter = CreatePropertyAdapter(this, m_CurrentObject, name, typeof(bool),
                                                    GetHandlerLoadLimitation,
                                                    SetHandlerLoadLimitation,
                                                    Common.Utility.HasCentralInterfaceIoCommunication(m_CurrentObject),
                                                    s_LoadLimitationPriorityNumber);
            break;
          }
        case s_KeepAlivesInterval:
          {
            // The read-only state is copied from the XDD adapter of PnTcpKeepAlive, so both agree
            // on writability.
            var tcpKeepAliveXddPropertyAdapter = MDDUtility.GetXddPropertyAdapter(m_CurrentObject, "PnTcpKeepAlive");
            propertyAdapter = CreatePropertyAdapter(this, m_CurrentObject, name, typeof(int),
                                                    GetHandlerKeepAlives,
                                                    SetHandlerKeepAlives,
                                                    tcpKeepAliveXddPropertyAdapter.ReadOnly,
                                                    s_KeepAlivesIntervalPriorityNumber);
            break;
          }
        case s_PnIoKeepARAtError:
          {
            // The IO system lookup only supplies a found/not-found flag to the helper. When the
            // helper reports the check box as disabled, the adapter is read-only.
            var neighborSubsystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(m_CurrentObject.ConfigObject);
            HighNetloadUIHelper High_Load_Handling_Helper = new HighNetloadUIHelper();
            propertyAdapter = CreatePropertyAdapter(this, m_CurrentObject, name, typeof(bool),
                                                    GetHandlerPnIoKeepARAtError,
                                                    SetHandlerPnIoKeepARAtError,
                                                    !(High_Load_Handling_Helper.IsPnIoKeepARAtErrorCheckBoxEnabled(neighborSubsystem != null)),
                                                    s_PnIoKeepARAtErrorPriorityNumber);

            break;
          }
      }

      return propertyAdapter;
    }

    #endregion

    #region Propertyhandling

    private IList<int> GetSupportedOperatingModes()
    {
      List<int> modes = new List<int>();
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      // Reads the enumerated values the device allows for PnIoOperatingMode. If the access fails,
      // the list stays empty.
      var compositeInterfaceMode = ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoOperatingMode/Enumerated", attributeAccessCode, null);
      if (attributeAccessCode.IsOkay)
      {
        foreach (ICompositeAttribute item in compositeInterfaceMode.Children)
        {
          int mode;
          // Children that cannot be read as Int32 are skipped rather than failing the whole list.
          if (item.GetValueAsInt32(out mode))
          {
            modes.Add(mode);
          }
        }
      }
      return modes;
    }

    private object GetHandlerInterfaceOperatingMode(PropertyAdapterBase info)
    {
      // Returned as int to match the typeof(int) declared for this adapter.
      return (int)(AttributeUtilities.GetOperatingMode((IConfigObject)m_CurrentObject));
    }

    private void SetHandlerInterfaceOperatingMode(PropertyAdapterBase info, object value)
    {
      IList<int> supportedModes = GetSupportedOperatingModes();
      // Convert.ToUInt32 throws for negative or non-numeric values before the support check is
      // reached.
      uint mode = system.Convert.ToUInt32(value);

      // For example, with supported modes {0, 1}, a value of 1 is written and 2 throws with "2" as
      // the message argument.
      if (supportedModes.Contains((int)mode))
      {
        ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<uint>("PnIoOperatingMode", mode);

        return;
      }

      throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_OperatingModeNotSupported",
        new MultilingualText[1] { system.Convert.ToString(value) });
    }

    private object GetHandlerLabel(PropertyAdapterBase info)
    {
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      return ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<string>("PnNameExtension", attributeAccessCode, string.Empty);
    }

    private object GetHandlerDiagnosticInterruptsForCommErrors(PropertyAdapterBase info)
    {
      // Stored inverted: an activated filter means diagnostics are off. The default true makes an
      // unreadable attribute report false.
      return !((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnIsObFilterActivated", new AttributeAccessCode(), true);
    }

    /// <summary>
    /// Writes the negation, so a value set here reads back unchanged through the getter.
    /// </summary>
    private void SetHandlerDiagnosticInterruptsForCommErrors(PropertyAdapterBase info, object value)
    {
      ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<bool>("PnIsObFilterActivated", !(bool)value);
    }

    private object GetHandlerIECV22LLDPMode(PropertyAdapterBase info)
    {
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      // An unreadable attribute reports false.
      return ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnLLDPLegacyEnforce", attributeAccessCode, false);
    }

    private void SetHandlerIECV22LLDPMode(PropertyAdapterBase info, object value)
    {
      ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<bool>("PnLLDPLegacyEnforce", system.Convert.ToBoolean(value));
    }

    private object GetHandlerLoadLimitation(PropertyAdapterBase info)
    {
      // An unreadable attribute reports true, meaning limitation is on.
      return ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnNRTFeedInLoadLimitationActivated", new AttributeAccessCode(), true);
    }

    private void SetHandlerLoadLimitation(PropertyAdapterBase info, object value)
    {
      // A non-bool value throws InvalidCastException here.
      bool loadLimitationValue = (bool)value;
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      // This read only tests whether the attribute is accessible. Its value is not used, and the
      // write is skipped without error when the read fails.
      bool currentLoadLimitationValue = ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnNRTFeedInLoadLimitationActivated", attributeAccessCode ,true);
      if (attributeAccessCode.IsOkay)
      {
        ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<bool>("PnNRTFeedInLoadLimitationActivated", loadLimitationValue);
      }
    }

    private object GetHandlerKeepAlives(PropertyAdapterBase info)
    {
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      // The stored uint is returned as int to match the adapter's declared type. An unreadable
      // attribute gives 0.
      return (int)((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<uint>("PnTcpKeepAlive", attributeAccessCode, 0);
    }

    private void SetHandlerKeepAlives(PropertyAdapterBase info, object value)
    {
      // With both check box and interval attributes present, only the check box is written: it is
      // set to true for any nonzero value. The request is accepted only if the interval read
      // afterwards equals the requested value. Otherwise the interval is written directly.
      if (IsTcpKeepAliveCheckBoxSupported())
      {
        AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
        // Snapshot of both attributes, taken so they can be restored if the write is rejected.
        uint currentInterval = ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<uint>("PnTcpKeepAlive", attributeAccessCode, 0);
        bool currentCheckBox = ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnTcpKeepAliveCheckBox", new AttributeAccessCode(), false);
        
        ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<bool>("PnTcpKeepAliveCheckBox", (system.Convert.ToUInt32(value) != 0));

        // For example, a request of 5 after which the interval still reads 10 restores both
        // snapshots and throws with "5" as the message argument.
        if (((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<uint>("PnTcpKeepAlive", attributeAccessCode, 0) != system.Convert.ToUInt32(value))
        {
          ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<bool>("PnTcpKeepAliveCheckBox", currentCheckBox);
          ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<uint>("PnTcpKeepAlive", currentInterval);
          throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidKeepaAlives", new MultilingualText[1] { system.Convert.ToString(value) });
        }
      }
      else
      {
        ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<uint>("PnTcpKeepAlive", system.Convert.ToUInt32(value));
      }
    }

    private object GetHandlerPnIoKeepARAtError(PropertyAdapterBase info)
    {
      // An unreadable attribute reports false.
      return ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnIoKeepARAtError", new AttributeAccessCode(), false);
    }

    private void SetHandlerPnIoKeepARAtError(PropertyAdapterBase info, object value)
    {
      // When the attribute cannot be read, the write is silently ignored.
      if (IsPnIoKeepARAtErrorSupported())
      {
        ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute<bool>("PnIoKeepARAtError", (bool)value);
      }
    }

    /// <summary>
    /// Check if load limitation is supported
    /// </summary>
    /// <returns>true, if load limitation is supported; otherwise, false</returns>
    private bool IsLoadLimitationSupported()
    {
      // A missing attribute counts as unsupported.
      return ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnNRTFeedInLoadLimitationSupported", new AttributeAccessCode(), false);
    }

    /// <summary>
    /// Check if load limitation is visible
    /// </summary>
    /// <returns>true, if load limitation is visible; otherwise, false</returns>
    private bool IsLoadLimitationVisible()
    {
      // A missing attribute counts as hidden.
      return ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnNRTFeedInLoadLimitationVisible", new AttributeAccessCode(), false);
    }

    /// <summary>
    /// Check if the Legacy LLDP noD is supported
    /// </summary>
    /// <returns>true, if Legacy LLDP noD is supported; otherwise, false</returns>
    private bool IsLLDPNoDSupported()
    {
      // Reads through the CurrentObject property, which returns the same field as m_CurrentObject.
      return ((IConfigObject)CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnLLDPNoDSupported", new AttributeAccessCode(), false);
    }

    private bool IsTcpKeepAliveCheckBoxSupported()
    {
      // Check-box mode needs attribute properties for both the check box and the interval.
      if (((IConfigObject)CurrentObject).AttributeAccess.GetAttributeProperties("PnTcpKeepAliveCheckBox") != null && ((IConfigObject)CurrentObject).AttributeAccess.GetAttributeProperties("PnTcpKeepAlive") != null)
      {
        return true;
      }
      return false;
    }
    private bool IsTcpKeepAliveSupported()
    {
      if (((IConfigObject)CurrentObject).AttributeAccess.GetAttributeProperties("PnTcpKeepAlive") == null)
      {
        return false;
      }
      return true;
    }

    protected bool IsPdevInterface()
    {
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      // True unless parameterization is explicitly disallowed. An unreadable attribute falls back
      // to false, which gives true.
      return !((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnParameterizationDisallowed", attributeAccessCode.GetNew(), false);
    }

    protected bool IsPnIoKeepARAtErrorSupported()
    {
      // Support means the read succeeds. The value read is discarded and only the access code
      // decides.
      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      ((IConfigObject)m_CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnIoKeepARAtError", attributeAccessCode, false);

      return attributeAccessCode.IsOkay;
    }

    #endregion
  }
}
