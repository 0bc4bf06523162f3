using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public sealed partial class PlcVersionInfo : PlusPlcSecurityInfo, VelvoTroVersionInfo , VelvoTroVersionInfoAllPlcs
  {
    private PlcFamily m_PlcLibraryFamily;
    private bool? m_IsPlxSupported;
    private bool? m_IsIecplDisabled;

    /// <summary>
    /// Tool function used in a few LiveCheckEngines, especially those in the compile process, to collect/check the required hardware info
    /// Basically its usage covers both offline and online scenario, which requires collecting the hardware info from different source
    /// NOTE
    /// 1. Do NOT use this in the general engines because its implementation (CreateOnlineFromHcwn) directly calls down to HWCN during project load phase
    ///    which is a ANTI-PATTERN
    /// 2.The anti pattern ID is IECPL-AP0017
    /// </summary>
    public static PlcVersionInfo TryCreateFromTarget(ICoreObject controllerTarget)
    {
      // Null target yields null rather than throwing, unlike CreateFromTargetData, so callers must
      // handle a null result.
      if (controllerTarget == null)
      {
        return null;
      }

      var cardReaderType = TargetInfoContainer.GetCardReaderType(controllerTarget);
      switch (cardReaderType)
      {
        case CardReaderType.Online:
          return TryCreateOnlineFromHcwn(controllerTarget);

        case CardReaderType.Simatic400:
          // Card readers of classic controllers carry no readable config data, so only a fixed
          // subtype and a wildcard order number are supplied; firmware stays null, so CheckVersion
          // would throw for these instances.
          return new PlcVersionInfo(controllerTarget, "S7400.CPU", new PlcHwcnInfo(null, null, "6ES7 4XX-XXXXX-XXXX", null));

        case CardReaderType.Simatic300:
          return new PlcVersionInfo(controllerTarget, "S7300.CPU", new PlcHwcnInfo(null, null, "6ES7 3XX-XXXXX-XXXX", null));

        default:
          // a OnlineObjectData will be online even if it does not have a cardReader
          return controllerTarget.IsTypeOf(typeof(OnlineObjectData).FullName) ? TryCreateOnlineFromHcwn(controllerTarget) : CreateFromTargetData(controllerTarget);
      }
    }

    public static PlcVersionInfo CreateFromTargetData(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException(nameof(controllerTarget));
      }
      string orderNumber = null;
      string firmware = null;
      // Both attribute sets are optional; a missing set leaves its fields null instead of failing.
      var deviceItemData = controllerTarget.TryGetAttributeSet<IDeviceItemData>();
      if (deviceItemData != null)
      {
        orderNumber = deviceItemData.OrderNumber;
        firmware = deviceItemData.FwVersion;
      }

      string subModuleIdentNumber = null;
      string version = null;
      var configBaseData = controllerTarget.TryGetAttributeSet<IConfigBaseData>();
      if (configBaseData != null)
      {
        subModuleIdentNumber = configBaseData.ConfigObjectTypeName;
        version = configBaseData.ConfigObjectTypeVersion;
      }

      // GetCoreSubtype must return a non-empty value, otherwise the constructor throws
      // ArgumentNullException.
      return new PlcVersionInfo(controllerTarget, controllerTarget.GetCoreSubtype(), new PlcHwcnInfo(subModuleIdentNumber, version, orderNumber, firmware));
    }

    // PRQA S 3407 ++ // For the string constants, the amount of the occurences is just to small to justified a constant, it would hurt readability
    internal static PlcVersionInfo TryCreateOnlineFromHcwn(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        return null;
      }

      DlcLocater dlcLocator = controllerTarget.DlcLocater();
      IHwcnBasicsFacade hwcnBasicsFacade = dlcLocator.GetCommonService<IHwcnBasicsFacade>();

      string targetName = "OnlineTargetObject";
      string methodName = "GetConfigObjectTypeInfoFromOnlineTarget";

      // Card reader slots use a different HWCN entry point and parameter name than online targets;
      // the two pairs must stay matched.
      if (controllerTarget.IsTypeOf(typeof(CardReaderSlotData).FullName))
      {
        targetName = "CardReaderObject";
        methodName = "GetConfigObjectTypeInfoFromSDCard";
      }

      var parameters = new NameObjectCollection(4)
                       {
                         {targetName, controllerTarget}
                       };
      object result;
      // On success HWCN writes the type info back into the same collection under
      // "ConfigObjectTypeInfo"; result is expected to be a boxed bool.
      hwcnBasicsFacade.CallMethod(methodName, "IECPL", parameters, out result);

      // A failed lookup returns null, matching the Try contract of this method.
      if (!(bool)result)
      {
        return null;
      }
      var configTypeInfo = (IConfigObjectTypeInfo)parameters["ConfigObjectTypeInfo"];
      string configObjectTypeName = configTypeInfo.Name;
      var configObjectTypeVersion = configTypeInfo.Version.ToString();
      var typePropertyServiceForTypeInfoData = dlcLocator.LoadDlc<ITypePropertyService>("Siemens.Simatic.HwConfiguration.Basics.Meta.TypePropertyService");

      string attributeValue;
      // Each property is optional and becomes null when absent; a null subtype still makes the
      // constructor throw.
      var subType = typePropertyServiceForTypeInfoData.TryGetProperty(configTypeInfo, "Subtype", out attributeValue) ? attributeValue : null;
      var fwVersion = typePropertyServiceForTypeInfoData.TryGetProperty(configTypeInfo, "FwVersion", out attributeValue) ? attributeValue : null;
      var orderNumber = typePropertyServiceForTypeInfoData.TryGetProperty(configTypeInfo, "OrderNumber", out attributeValue) ? attributeValue : null;
      return new PlcVersionInfo(controllerTarget, subType, new PlcHwcnInfo(configObjectTypeName, configObjectTypeVersion, orderNumber, fwVersion));
    }
    // PRQA S 3407 --

    /// <summary>
    /// PLC family used to build the abstraction layer, so IEC entities representing the controller may differ from the project
    /// Keep in mind that this PlcFamily relates to the PLC libraries to differentiate different PLC between themselves, No more.
    /// It is not relates to the specific PLC type used in the project, e.g. it does not differentiate a FW2 from a FW1 within a controller family, etc...
    /// </summary>
    public PlcFamily PlcLibraryFamily
    {
      get
      {
        // Undefined doubles as "not yet resolved", so a target that truly resolves to Undefined is
        // queried through HWCN again on every read.
        if (m_PlcLibraryFamily == PlcFamily.Undefined) 
        {
          m_PlcLibraryFamily = GetLibraryPlcFamily(ControllerTarget);
        }
        return m_PlcLibraryFamily;
      }
      // The setter lets constructors without a target fix the family, which keeps the getter from
      // calling GetLibraryPlcFamily with a null target.
      set { m_PlcLibraryFamily = value; }
    }

    /// <summary>
    /// Scope of the PLC type defining the project.
    /// </summary>
    public PlcScope PlcScope { get; }

    public string PlcScopeAsString => PlcScope.AsString();

    /// <summary>
    /// Subtype extracted from configuration informations to differentiate PLC FW1 from FW2, for example (UNSPECIFIC does not count as FW2)
    /// </summary>
    public string SubType { get; }

    /// <summary>
    /// Indicates whether the license is an UNSPECIFIC, ThingWorX or Linux license.
    /// Will be true for PLCs like:
    /// S71500.UNSPECIFIC.CPU
    /// S71200.THINGWORX.CPU
    /// S71500.LINUX.CPU
    /// </summary>
    public bool IsUnspecific => RawSubType.EndsWith(".UNSPECIFIC", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Firmware version used in the project.
    /// </summary>
    public string FwVersion { get; }

    public string Mlfb { get; }

    /// <summary>
    /// S7-1500
    /// </summary>
    public string ConfigTypeName { get; }             // For template

    public string ConfigTypeVersion { get; }          // For template

    /// <summary>
    /// Raw subtype, that means with extensions like "UNSPECIFIC" or "FW2"
    /// This is a readonly property, which means that the value cannot be changed once it is set
    /// </summary>
    public string RawSubType { get; }

    /// <summary>
    /// Indicate if the PLC is defined as a classic PLC or a warfrontier PLC.
    /// </summary>
    public bool IsClassicPLC { get; }

    /// <summary>
    /// Creates a module for a given target and using the given ModuleIdentificationInfo.
    /// </summary>
    /// <param name="controllerTarget">The target the module shall be created for. Has to be a module target.</param>
    /// <param name="plcHwcnInfo">The hardware configuration info.</param>
    /// <param name="rawSubType">The SubType attribute is a combination of device type and firmware version. Pass a false value to extend the project with new plc types</param>
    public PlcVersionInfo(ICoreObject controllerTarget, string rawSubType, PlcHwcnInfo plcHwcnInfo) : base(controllerTarget)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException(nameof(controllerTarget));
      }

      if (rawSubType.IsNullOrEmpty())
      {
        throw new ArgumentNullException(nameof(rawSubType));
      }

      if (plcHwcnInfo == null)
      {
        throw new ArgumentNullException(nameof(plcHwcnInfo));
      }
      RawSubType = rawSubType;
      // The family must be known before DeterminatePlcIdentifiers, which derives the stripped
      // subtype and scope from it.
      m_PlcLibraryFamily = GetLibraryPlcFamily(controllerTarget);
      DeterminatePlcIdentifiers(rawSubType, m_PlcLibraryFamily, out var subType, out var plcScope);
      SubType = subType;
      PlcScope = plcScope;
      // Only S73xx and S74xx scopes count as classic; every other scope, including Undefined, is
      // non-classic.
      IsClassicPLC = plcScope == PlcScope.S73xx || plcScope == PlcScope.S74xx;
      FwVersion = plcHwcnInfo.FwVersion;
      Mlfb = plcHwcnInfo.Mlfb;
      ConfigTypeVersion = plcHwcnInfo.ConfigTypeVersion;
      ConfigTypeName = plcHwcnInfo.ConfigTypeName;
    }

    /// <summary>
    /// Creates a instance of the PlcVersionInfo class.
    /// </summary>
    /// <param name="controllerTarget">The controller target.</param>
    /// <param name="plcHwcnInfo">The hardware configuration info.</param>
    public PlcVersionInfo(ICoreObject controllerTarget, PlcHwcnInfo plcHwcnInfo) : this(controllerTarget, GetPlcSubtype(controllerTarget), plcHwcnInfo)
    {
    }

    /// <summary>
    /// Creates a instance of the PlcVersionInfo class without controller.
    /// </summary>
    /// <param name="plcScope">The plc model.</param>
    /// <param name="fwVersion">The firmware version.</param>
    public PlcVersionInfo(PlcScope plcScope, string fwVersion = null)  : base(null)
    {
      PlcScope = plcScope;
      // The scope name is used as the subtype, e.g. PlcScope.S71500 gives "S71500.CPU".
      SubType = RawSubType = $"{plcScope}.CPU";
      IsClassicPLC = plcScope == PlcScope.S73xx || plcScope == PlcScope.S74xx;
      FwVersion = fwVersion;

      // Scopes not listed leave the family Undefined; with no target, a later read of
      // PlcLibraryFamily would throw ArgumentNullException.
      switch (plcScope)
      {
        case PlcScope.S73xx:
          PlcLibraryFamily = PlcFamily.S73xx;
          break;
        case PlcScope.S74xx:
          PlcLibraryFamily = PlcFamily.S74xx;
          break;
        case PlcScope.S71200:
          PlcLibraryFamily = PlcFamily.S71200;
          break;
        case PlcScope.S71500:
          PlcLibraryFamily = PlcFamily.S71500_WarfrontierPLC;
          break;
        case PlcScope.S71200G2:
          PlcLibraryFamily = PlcFamily.S71200G2;
          break;
      }
    }

    public PlcVersionInfo(string subType, string fwVersion = null) : base(null)
    {
      if (subType == null)
      {
        throw new ArgumentNullException(nameof(subType));
      }
      // Upper-casing makes the match case-insensitive, e.g. "s71500.cpu" maps to S71500.
      RawSubType = SubType = subType.ToUpper();
      IsClassicPLC = false;
      FwVersion = fwVersion;

      // Unknown subtypes keep scope Undefined and IsClassicPLC false; PC.CPU is treated as an
      // S74xx controller.
      switch (SubType)
      {
        case "S7300.CPU":
          PlcLibraryFamily = PlcFamily.S73xx;
          PlcScope = PlcScope.S73xx;
          IsClassicPLC = true;
          break;
        case "S7400.CPU":
        case "PC.CPU":
          PlcLibraryFamily = PlcFamily.S74xx;
          PlcScope = PlcScope.S74xx;
          IsClassicPLC = true;
          break;
        case "S71200.CPU":
          PlcLibraryFamily = PlcFamily.S71200;
          PlcScope = PlcScope.S71200;
          break;
        case "S71500.CPU":
          PlcLibraryFamily = PlcFamily.S71500_WarfrontierPLC;
          PlcScope = PlcScope.S71500;
          break;
        case "S71200G2.CPU":
          PlcLibraryFamily = PlcFamily.S71200G2;
          PlcScope = PlcScope.S71200G2;
          break;
      }
    }

    /// <summary>
    /// Check PLC firmware version
    /// </summary>
    /// <param name="majorTarget">Major component</param>
    /// <param name="minorTarget">Minor component</param>
    /// <returns>less than zero if less than, zero if equal and greater than zero if greater than.</returns>
    public int CheckVersion(int majorTarget, int minorTarget = -1)
    {
      return CheckVersion(FwVersion, majorTarget, minorTarget);
    }

    /// <summary>
    /// Check version number
    /// </summary>
    /// <param name="version">Version number. Format: V(Major).(Minor).(....), e.g.V1.2.3.2 <br/>
    /// Minor number is compared only if minorTarget is greater than or equal to zero.			</param>
    /// <param name="majorTarget">Major components</param>
    /// <param name="minorTarget">Minor components</param>
    /// <returns>less than zero if less than, zero if equal and greater than zero if greater than.</returns>
    // PRQA S 3407 ++
    private static int CheckVersion(string version, int majorTarget, int minorTarget)
    {
      // Strings of three characters or fewer such as "V1." cannot hold major, dot and minor and
      // are rejected.
      if (string.IsNullOrEmpty(version) || version.Length <= 3)
      {
        throw new ArgumentException("Incorrect version string: " + version, nameof(version));
      }

      // Only an upper-case leading 'V' is stripped; "v2.1" reaches int.Parse with the letter and
      // throws FormatException.
      var toCompare = version[0] == 'V' ? version.Substring(1) : version;
      int dotIdx = toCompare.IndexOf('.');
      if (dotIdx <= 0)
      {
        throw new ArgumentException("Incorrect version string: " + version, nameof(version));
      }

      // Only major and, when asked, minor are compared; e.g. "V2.9.1" against (2, 8) gives a
      // positive result, against (3) a negative one.
      var major = int.Parse(toCompare.Substring(0, dotIdx));
      var checkResult = major.CompareTo(majorTarget);
      if (checkResult == 0 && minorTarget >= 0)
      {
        var minorPart = toCompare.Substring(dotIdx + 1);
        int nextDotIdx = minorPart.IndexOf('.');
        // Minor ends at the next dot or the string end, so "V2.9" and "V2.9.1" both give minor 9.
        var minor = int.Parse(nextDotIdx >= 0 ? minorPart.Substring(0, nextDotIdx) : minorPart);
        checkResult = minor.CompareTo(minorTarget);
      }

      return checkResult;
    }
    // PRQA S 3407 --

    public bool IsPlcSupported
    {
      get
      {
        if (!m_IsPlxSupported.HasValue)
        {
          // Cached after first read: later changes to installed products or the disabled flag are
          // not seen by this instance.
          m_IsPlxSupported = AreAllProductsInstalled() && !IsIECPLDisabled;
        }
        return m_IsPlxSupported.Value;
      }
    }


    public bool IsIECPLDisabled
    {
      get
      {
        if (!m_IsIecplDisabled.HasValue)
        {
          m_IsIecplDisabled = IsIecplDisabledForTarget(ControllerTarget);
        }
        return m_IsIecplDisabled.Value;
      }
    }

    public static bool IsIecplDisabledForTarget(ICoreObject controllerTarget, Action<ICoreObject> removeAllFoldersFromRedundantPlc = null)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException(nameof(controllerTarget));
      }

      var ctx = controllerTarget.GetWorkingContext();
      // System library creation runs without controller objects, so the controller-based checks
      // below are skipped.
      if ((string)ctx.ApplicationId == "CreateSysLib")
      {
        // LTT instances do not have controller objects, so we should not call IsIecplDisabledImpl.
        return false;
      }

      var hSystemService = (IHSystemInformation)ctx.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.HSystemInformation");
      // [HOTFIX 73931] Do not disable IEC PL support for any standby H subsystem target.
      var parentTarget = controllerTarget.GetParent();
      // Redundancy id 2 identifies the standby controller of an H system; its result depends only
      // on whether the scope is offline.
      if (parentTarget != null && hSystemService.IsHSystem(parentTarget) && hSystemService.GetRedundancyId(controllerTarget) == 2) 
      {
        // [HOTFIX 83286] in a H system, if the standby Plc does not have any folder, then recompile the project after every fw update fails
        // The failure is due to CodeUnit data is missing from the project
        // we should adopt the approach that the data is just missing locally, hence "forget" existing of a data. Suddenly, a full compile is initiated
        // caused by the missing information. 
        if (IecplUtilitiesFacade.Instance.IsScopeOffline(controllerTarget))
        {
          // remove all the folders
          removeAllFoldersFromRedundantPlc?.Invoke(controllerTarget);
          // For an offline standby controller the caller may clear its folders before IEC PL is
          // reported disabled.
          return true;
        }
        return false;
      }

      if (IsIecplDisabledImpl(controllerTarget))
      {
        return true;
      }

      // Even when not explicitly disabled, a subtype that maps to no known scope disables IEC PL.
      DeterminatePlcIdentifiers(GetPlcSubtype(controllerTarget), GetLibraryPlcFamily(controllerTarget), out _, out var plcScope);
      // We disable support for all PLC types. Only PLC versions with the IECPL integration are allowed to use IECPL (e.g. PlcScope.S71500 or PlcScope.S71200 with new RFLP/package)!
      return plcScope == PlcScope.Undefined;
    }

    private bool AreAllProductsInstalled()
    {
      var releaseManagementService = ControllerTarget.GetCommonService<Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService>();
      var areAllProductsInstalled = releaseManagementService.AreProductsInstalled(new[] { ControllerTarget });
      if (areAllProductsInstalled)
      {
        // Products counted as installed still do not suffice without an order number.
        areAllProductsInstalled = !string.IsNullOrEmpty(Mlfb);
      }
      return areAllProductsInstalled;
    }

    private static bool IsIecplDisabledImpl(ICoreObject controllerTarget)
    {
      return controllerTarget.GetExpandoAttribute<bool>("IECPLDisabled");
    }

    private static string GetPlcSubtype(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        // An unresolved card reader also yields an empty string, which the main constructor
        // rejects.
        return string.Empty; // return empty string to avoid null checks in calling codes
      }

      if (IecplUtilitiesFacade.Instance.IsScopeCardReader(controllerTarget))
      {
        return InternalUtilities.ResolveCardReaderData(controllerTarget, out var subType, out _, out _, out _, out _)
          ? subType
          : string.Empty;
      }

      return controllerTarget.GetAttributeSet<ICoreAttributes>().Subtype ?? string.Empty;
    }

    /// <summary>
    /// The subtype without its ".UNSPECIFIC" extension (an extension like FW2 stays), and the scope of the PLC's
    /// library family; a family without the IEC PL integration has the scope Undefined.
    /// </summary>
    private static void DeterminatePlcIdentifiers(string rawSubType, PlcFamily plcFamily, out string subType, out PlcScope plcScope)
    {
      const string unspecific = ".UNSPECIFIC";
      subType = rawSubType != null && rawSubType.EndsWith(unspecific, StringComparison.OrdinalIgnoreCase)
        ? rawSubType.Substring(0, rawSubType.Length - unspecific.Length)
        : rawSubType;
      switch (plcFamily)
      {
        case PlcFamily.S73xx:
          plcScope = PlcScope.S73xx;
          break;
        case PlcFamily.S74xx:
        case PlcFamily.S7400:
          plcScope = PlcScope.S74xx;
          break;
        case PlcFamily.S71200:
          plcScope = PlcScope.S71200;
          break;
        case PlcFamily.S71200G2:
          plcScope = PlcScope.S71200G2;
          break;
        case PlcFamily.S71500_WarfrontierPLC:
        case PlcFamily.S7_1500:
        case PlcFamily.S7_1500R_H:
          plcScope = PlcScope.S71500;
          break;
        default:
          plcScope = PlcScope.Undefined;
          break;
      }
    }

    private static PlcFamily GetLibraryPlcFamily(ICoreObject controllerCoreObject)
    {
      if (controllerCoreObject == null)
      {
        throw new ArgumentNullException(nameof(controllerCoreObject));
      }

      // Only these target kinds are asked of HWCN; other objects report Undefined without a
      // service call.
      if (!controllerCoreObject.IsTypeOf(S7ControllerTargetData.FullName) &&
          !controllerCoreObject.IsTypeOf(LibraryControllerTargetData.FullName) &&
          !controllerCoreObject.IsTypeOf(CardReaderSlotData.FullName)) // [HOTFIX 66390] IECPLDisabled
      {
        return PlcFamily.Undefined;
      }

      var parameters = new NameObjectCollection(2)
      {
        {"Controller", controllerCoreObject}
      };
      controllerCoreObject.GetCommonService<IHwcnBasicsFacade>().CallMethod(
        "GetLibraryPLCFamily", "IECPL",
        parameters, out var result);
      // Unlike the online lookup, a failed HWCN call here throws instead of returning a fallback.
      if (!(bool)result)
      {
        throw new InvalidOperationException("Error getting LibraryPLCFamily from HWCN!");
      }

      return (PlcFamily)parameters["LibraryPLCFamily"];
    }
  }
}
