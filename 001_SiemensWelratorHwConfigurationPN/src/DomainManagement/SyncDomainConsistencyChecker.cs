/*
 * Runs the consistency checks for one synchronization domain and reports each problem either into
 * a check-consistency method data object or, when none is given, into the default feedback
 * context. The two public Cytato entry points share the domain's linked subnet and run a fixed
 * series of private checks, several of them gated by flags on the domain such as
 * SomeParticipantsSynchronized and HasDevicesUsingIrtTop. Nearly every check follows the same
 * pattern: a message is set on the domain or logged on an object, then SetReturnCode is called,
 * with 2 next to error message ids and 1 next to warning ids. The port topology check runs a
 * recursive walk from the sync master's ports that fills a shared list of visited ports, and the
 * per-participant connection test then reads that list. The remaining public and internal helpers
 * check Cytato results, IRT top islands, isochronous settings, fast forwarding and sync line depth
 * for callers elsewhere in the domain management code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  /// <summary>
  /// Stateless collection of static checks; the only member that is not a method is the feedback
  /// service id constant used by several Log calls.
  /// </summary>
  internal class SyncDomainConsistencyChecker
  {
    /// <summary>
    /// Feedback service id passed to checkData.Log by the fast forwarding and port deactivation
    /// checks; other Log calls repeat the same literal.
    /// </summary>
    protected const string s_FeedbackServiceID = "DomainManagementFeedback";
    /// <summary>
    /// Entry point run after the first Cytato and SLC pass. The subnet is read once here and passed
    /// down so that every check sets its return code on the same subnet object. Sync role,
    /// fragmentation, IRT settings and the domain name are always checked; the other checks run
    /// only when the domain flags below make them relevant.
    /// </summary>
    public static void CheckConsistencyAfterCytatoSlc1(AcfSyncDomain acfSyncDomain, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      // The domain's config object links to its subnet through the DomainData.Subnet link index;
      // most return codes and message locations below are attached to this object.
      IConfigBase configBase = ((IConfigObject) acfSyncDomain.ConfigObject).LinkAccess.GetLinkedObject((int) DomainData.Subnet);
      SyncDomainConsistencyChecker.CheckSynchronisationRole(acfSyncDomain, checkData, configBase);
      SyncDomainConsistencyChecker.CheckFragmentationConsistency(configBase, acfSyncDomain, checkData);
      SyncDomainConsistencyChecker.CheckIRTSettings(acfSyncDomain, checkData, configBase);
      // Sync master counting only makes sense when at least one participant is synchronized;
      // otherwise a domain without a sync master would be reported needlessly.
      if (acfSyncDomain.SomeParticipantsSynchronized)
        SyncDomainConsistencyChecker.CheckSyncMasterCounts(acfSyncDomain, checkData, configBase);
      // Startup mode agreement and the distance between sync master and secondary sync master are
      // only checked when some devices use IRT top.
      if (acfSyncDomain.HasDevicesUsingIrtTop)
      {
        SyncDomainConsistencyChecker.CheckSupportedArStartupModes(acfSyncDomain, checkData, configBase);
        SyncDomainConsistencyChecker.CheckSyncMasterDistances(acfSyncDomain, checkData, configBase);
      }
      // The multiple IOCR check runs only when the feature flag is on and the advanced startup
      // mode is not active for the domain.
      if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR") && !acfSyncDomain.IsAdvancedStartupModeActive)
        SyncDomainConsistencyChecker.CheckMultipleIocrExistence(acfSyncDomain, checkData);
      // Expert mode, bandwidth level and reduction ratio checks all depend on a send clock and
      // bandwidth being in use, so they share the synchronized-participants condition.
      if (acfSyncDomain.SomeParticipantsSynchronized)
      {
        SyncDomainConsistencyChecker.CheckExpertModeConsistency(acfSyncDomain, checkData);
        SyncDomainConsistencyChecker.CheckBandwidthLevelConsistency(acfSyncDomain, checkData);
        SyncDomainConsistencyChecker.CheckReductionRatioConsistency(acfSyncDomain, checkData);
      }
      SyncDomainConsistencyChecker.CheckConsistencySyncDomainName((AcfDomain) acfSyncDomain, checkData, configBase);
    }

    /// <summary>
    /// Entry point run after the second Cytato and SLC pass; it checks the resulting send clock,
    /// port topology, reserved and red bandwidth, the frame ID range, and finally whether the
    /// domain UUID changed.
    /// </summary>
    public static void CheckConsistencyAfterCytatoSlc2(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      IConfigBase linkedObject = ((IConfigObject) acfSyncDomain.ConfigObject).LinkAccess.GetLinkedObject((int) DomainData.Subnet);
      if (acfSyncDomain.SomeParticipantsSynchronized)
      {
        // The domain's number, looked up by its name, builds the location path of the domain's
        // header section; for domain number 2 the path is "secSync_2_MainHeader".
        int domain = DomainManagementUtility.GetNumberOfDomain(acfSyncDomain.ConfigObject, acfSyncDomain.DomainName);
        string path = string.Format("{0}{1}_MainHeader", (object) "secSync_", (object) domain.ToString());
        ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) ((IConfigObject) acfSyncDomain.ConfigObject).LinkAccess.GetLinkedObject((int) DomainData.Subnet), "LogicalNet", path, string.Empty);
        // A send clock factor of -1 marks a send clock the domain could not settle on; that case
        // is reported first and excludes the small send clock test.
        if (acfSyncDomain.SendClockFactor == -1)
        {
          acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnIoSendClockFactor", checkData, "CC_SENDCLOCK_IS_INVALID_IN_THE_SYNCDOMAIN", locationNavigator, (string[]) null);
          checkData.SetReturnCode(linkedObject, (ActionReturnCode) 2);
        }
        else if (acfSyncDomain.SendClock < 250000L && !acfSyncDomain.IsFragmentationPossible)
        {
          acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnIoSendClockFactor", checkData, "CC_ERROR_SMALL_SENDCLOCKS_NOT_SUPPORTED", locationNavigator, (string[]) null);
          checkData.SetReturnCode(linkedObject, (ActionReturnCode) 2);
        }
      }
      if (acfSyncDomain.SomeParticipantsSynchronized)
        SyncDomainConsistencyChecker.CheckConsistencyPortTopology(acfSyncDomain, checkData);
      // The bandwidth checks below need a sync master; without one the calculated IRT part is not
      // compared at all.
      if (acfSyncDomain.GetSyncMasterCore() != null)
      {
        // With IRT flex devices, an IRT part larger than the reserved IRT bandwidth gives a
        // warning (return code 1), not an error.
        if (acfSyncDomain.HasDevicesUsingIrtFlex && acfSyncDomain.SlcAndCytatoResults.CalculatedPartIrt > acfSyncDomain.ReservedIrtBandwidth)
        {
          ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage("PnMaxIoCyclicBandwidth", checkData, "CC_WARNING_RES_BW_EXCEEDED", (string[]) null);
          checkData.SetReturnCode(linkedObject, (ActionReturnCode) 1);
        }
        if (acfSyncDomain.HasDevicesUsingIrtTop)
        {
          SyncDomainConsistencyChecker.CheckMaxSizeRedPeriod(acfSyncDomain, checkData, linkedObject);
          SyncDomainConsistencyChecker.CheckMaxRangeIRFrameID(acfSyncDomain, checkData);
        }
      }
      // Runs on every call, so a changed domain UUID is reported even when no participant is
      // synchronized.
      SyncDomainConsistencyChecker.CheckChangesInSyncDomainUuid(acfSyncDomain, checkData);
    }

    /// <summary>
    /// Isochronous check for the Iecpl case. For each controller submodule in the domain it checks
    /// the application time stored on the IO system, then checks every device of that controller
    /// with a BL service fetched for that device.
    /// </summary>
    internal static void CheckIsochronConsistencyForIecpl(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IBLServiceFactory blServiceFactory)
    {
      foreach (IConfigBase controllerSubmodule in acfSyncDomain.AllControllerSubmodulesInDomain)
      {
        IConfigBase iosystemFromInterface = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule((IConfigObject) controllerSubmodule);
        if (iosystemFromInterface != null)
        {
          AttributeAccessCode accessCode = new AttributeAccessCode();
          // The PnIsoCacf attribute is read from the IO system, not from the controller submodule;
          // the max application time check runs only when the read succeeded, and an empty OB
          // number is passed because there is a single value here.
          int anyAttribute = ((IConfigObject) iosystemFromInterface).AttributeAccess.GetAnyAttribute<int>("PnIsoCacf", accessCode, 1);
          if (accessCode.IsOkay)
            PnIsochronUtilities.CheckMaxControllerAppTime(iosystemFromInterface, (long) anyAttribute, checkData, string.Empty);
        }
        foreach (IConfigBase device in (IEnumerable) NavigationUtilities.GetDevicesOfController(controllerSubmodule))
        {
          PnIsochronUtilities.CheckIRTtopAndIsochronMode(device, checkData);
          // A BL service is fetched per device and released by the using block before the next
          // device is handled, so no service instance is shared across devices.
          IBLService blService = blServiceFactory.GetBLService<IBaseBehavior>(device, "PnIsochronIFDecentralBL");
          using (blService)
          {
            PnIsochronUtilities.CheckIsochronSubmodulesInIoDevice(device.CoreObject, checkData, blService);
          }
        }
      }
    }

    /// <summary>
    /// Isochronous check for classic hardware: each controller submodule carries one application
    /// time attribute and one delay time attribute per OB number, for the numbers 61 to 64.
    /// </summary>
    internal static void CheckIsochronConsistencyForClassicHw(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      foreach (IConfigBase controllerSubmodule in acfSyncDomain.AllControllerSubmodulesInDomain)
      {
        IConfigBase iosystemFromInterface = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule((IConfigObject) controllerSubmodule);
        for (int index = 61; index <= 64; ++index)
        {
          // The OB number forms the suffix of both attribute names, e.g. index 62 reads
          // "PnIsoCacfOB62" and "DelayTimeOB62", and it is passed on so that messages can name the
          // OB.
          string obNumber = index.ToString();
          AttributeAccessCode accessCode = new AttributeAccessCode();
          int controllerAppTime = ((IConfigObject) controllerSubmodule).AttributeAccess.GetAnyAttribute<int>("PnIsoCacfOB" + obNumber, accessCode, 1);
          if (accessCode.IsOkay)
            PnIsochronUtilities.CheckMaxControllerAppTime(iosystemFromInterface, (long) controllerAppTime, checkData, obNumber);
          // The access code is reset between the two reads so that a failed application time read
          // does not mark the delay time read as failed, and the reverse.
          accessCode.Reset();
          long delayTime = (long) ((IConfigObject) controllerSubmodule).AttributeAccess.GetAnyAttribute<int>("DelayTimeOB" + obNumber, accessCode, 1);
          // The delay time range check needs the IO system, so it is skipped when the controller
          // submodule has none.
          if (accessCode.IsOkay && iosystemFromInterface != null)
            PnIsochronUtilities.CheckDelayTimeInRange(delayTime, iosystemFromInterface, checkData, obNumber);
        }
      }
    }

    /// <summary>
    /// Checks whether an IRT top island can be used. It returns false for an unsuccessful Cytato
    /// result, for a deactivated port linked to a partner inside the island, or for an island
    /// controller interface that is not synchronized; otherwise it returns true, including for a
    /// null or empty island.
    /// </summary>
    public static bool CheckIrtTopIsland(
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      CytatoHelper.CytatoResult creationResult,
      IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland,
      AcfDomain acfSyncDomain)
    {
      if (creationResult.ResultType != CytatoConstants.CytatoResultType.Successful)
      {
        // Without check data the message goes to the default feedback context via CreateMessage;
        // with check data it is set on the domain and the domain's config object gets return code
        // 2.
        if (checkData == null)
        {
          SyncDomainConsistencyChecker.CreateMessage((IAcfDomain) acfSyncDomain, creationResult.MessageId, creationResult.MessageParameters);
        }
        else
        {
          acfSyncDomain.SetCheckConsistencyMessage((string) null, checkData, creationResult.MessageId, creationResult.MessageParameters);
          checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 2);
        }
        return false;
      }
      if (irtTopIsland != null && irtTopIsland.Count > 0)
      {
        foreach (IConfigBase interfaceSubmodule in irtTopIsland.Keys)
        {
          // Any value above 0 of PnPdevParametrizationDecentral counts as decentral PDEV
          // parametrization; a failed read yields 0, which means central.
          bool isPdevDecentral = ((IConfigObject) interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0U) > 0U;
          IConfigObjectCollection portModules = NavigationUtilities.GetPortModules((IConfigObject) interfaceSubmodule);
          // The port check runs for every island interface before the controller test, so a
          // deactivated port is reported even on a controller interface.
          if (!SyncDomainConsistencyChecker.CheckPartnerPortsDeactivation(checkData, irtTopIsland, portModules))
            return false;
          // A controller interface with central PDEV parametrization whose IO controller has the
          // adjusted sync role None stops the check; the message is only produced when no check
          // data is given.
          if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule) && !isPdevDecentral && PnAttributeUtility.GetAdjustedSyncRole(NavigationUtilities.GetIOController(interfaceSubmodule.CoreObject)) == PnIrtSyncRole.None)
          {
            SyncDomainConsistencyChecker.GetControllerErrorMessageForOutput(checkData, (IAcfDomain) acfSyncDomain, (IConfigObject) interfaceSubmodule);
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Compares the domain's current UUID with the value stored on its config object and warns when
    /// it changed. The comparison uses the decimal text form of the UUID bytes, so the stored
    /// attribute holds that text, not the raw bytes.
    /// </summary>
    public static void CheckChangesInSyncDomainUuid(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData = null)
    {
      string currentUuid = SyncDomainConsistencyChecker.ConvertByteArrayToString(acfSyncDomain.GetSyncDomainUuid());
      string storedUuid = ((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute("PnSyncDomainUuid", new AttributeAccessCode(), string.Empty);
      // Nothing happens when the text is unchanged, or when the domain has at most one controller
      // submodule, in which case a change is neither stored nor reported.
      if (!(storedUuid != currentUuid) || acfSyncDomain.AllControllerSubmodulesInDomain.Count <= 1)
        return;
      // The new UUID is written whenever check data is given, or when no UUID was stored yet;
      // without check data and with an older stored value the attribute keeps the old value, so
      // the warning appears again on the next call.
      if (checkData != null || string.IsNullOrEmpty(storedUuid))
        ((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.SetAnyAttribute("PnSyncDomainUuid", SyncDomainConsistencyChecker.ConvertByteArrayToString(acfSyncDomain.GetSyncDomainUuid()));
      // An empty stored value means the UUID was just stored for the first time, so no change is
      // reported.
      if (string.IsNullOrEmpty(storedUuid))
        return;
      // Warnings use return code 1 on the domain's config object when check data is present,
      // otherwise they go to the default feedback context.
      if (checkData == null)
        SyncDomainConsistencyChecker.CreateMessage((IAcfDomain) acfSyncDomain, "CC_WARNING_SYNC_DOMAIN_UUID_CHANGED", (string[]) null);
      else
      {
        ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage((string) null, checkData, "CC_WARNING_SYNC_DOMAIN_UUID_CHANGED", (string[]) null);
        checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 1);
      }
    }

    /// <summary>
    /// Checks the controller's transient send clock factor after SLC 1. A null controller submodule
    /// is treated as factor 32 and passes; only -1 fails and produces a message naming
    /// "submodule.controller".
    /// </summary>
    public static bool CheckSlc1Result(IAcfDomain acfSyncDomain, IConfigBase controllerInterfaceSubmodule)
    {
      if ((controllerInterfaceSubmodule == null ? 32L : AttributeUtilities.GetTransientPnSendClockFactor((IConfigObject) controllerInterfaceSubmodule, 32L)) == -1L)
      {
        ICoreObject ioController = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject);
        SyncDomainConsistencyChecker.CreateMessage(acfSyncDomain, "CC_ERROR_CONTROLLER_SEND_CLOCK_NOT_VALID", new string[1]
        {
          AttributeUtilities.GetName((IConfigObject) controllerInterfaceSubmodule) + "." + AttributeUtilities.GetName(ioController)
        });
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reports each Cytato result with an AlgorithmError, MoreThanOneIsland or ToolChangerError
    /// type, and returns false as soon as a SystemError or AlgorithmError result is met. An empty
    /// collection returns true.
    /// </summary>
    public static bool ProcessCytatoResults(
      AcfDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      ICollection<CytatoHelper.CytatoResult> cytatoResults)
    {
      bool hasCheckData = checkData != null;
      bool result = true;
      foreach (CytatoHelper.CytatoResult cytatoResult in (IEnumerable<CytatoHelper.CytatoResult>) cytatoResults)
      {
        // The three listed types are reported either through check data with return code 2 on the
        // domain, or through CreateMessage; all other types, SystemError among them, produce no
        // message here.
        switch (cytatoResult.ResultType)
        {
          case CytatoConstants.CytatoResultType.AlgorithmError:
          case CytatoConstants.CytatoResultType.MoreThanOneIsland:
          case CytatoConstants.CytatoResultType.ToolChangerError:
            if (hasCheckData)
            {
              acfSyncDomain.SetCheckConsistencyMessage((string) null, checkData, cytatoResult.MessageId, cytatoResult.MessageParameters);
              checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 2);
              // This break leaves only the switch, not the foreach; the stop test below still runs
              // for the same result.
              break;
            }
            SyncDomainConsistencyChecker.CreateMessage((IAcfDomain) acfSyncDomain, cytatoResult.MessageId, cytatoResult.MessageParameters);
            break;
        }
        // Stopping at the first fatal result leaves later results unreported. For example, with
        // results MoreThanOneIsland, AlgorithmError, ToolChangerError, the first two are reported,
        // the loop ends and false is returned.
        if (cytatoResult.ResultType == CytatoConstants.CytatoResultType.SystemError || cytatoResult.ResultType == CytatoConstants.CytatoResultType.AlgorithmError)
        {
          result = false;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Warns when fast forwarding is turned on for the domain. The warning is logged on the subnet
    /// with return code 1 and a location that points at the domain's main header section.
    /// </summary>
    internal static void CheckIfFastForwardingPermitted(
      IAcfDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      // PnIrtSyncDomainFFW defaults to false when it cannot be read, so a missing attribute gives
      // no warning.
      if (!((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute("PnIrtSyncDomainFFW", new AttributeAccessCode(), false))
        return;
      string name = AttributeUtilities.GetName((IConfigObject) acfSyncDomain.ConfigObject);
      int domain = DomainManagementUtility.GetNumberOfDomain(acfSyncDomain.ConfigObject, name);
      string path = string.Format("{0}{1}_MainHeader", (object) "secSync_", (object) domain.ToString());
      IConfigBase linkedObject = ((IConfigObject) acfSyncDomain.ConfigObject).LinkAccess.GetLinkedObject((int) DomainData.Subnet);
      ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) linkedObject, "LogicalNet", path, string.Empty);
      checkData.Log(linkedObject, s_FeedbackServiceID, "CC_WARNING_FFW_WITH_IPV6_NOT_SUPPORTED", new MessageCellParameters(locationNavigator, (object[]) null), "PnIrtSyncDomainFFW");
      checkData.SetReturnCode(linkedObject, (ActionReturnCode) 1);
    }

    /// <summary>
    /// Warns when the line depth from the sync master interface to the synchronized participants
    /// exceeds the limit checked by the given checker. Nothing is checked when either the interface
    /// or the participant list is null.
    /// </summary>
    internal static void CheckIrtSyncLineDepth(
      ICoreObject syncMasterInterfaceSubmodule,
      IEnumerable<ICoreObject> synchronizedParticipants,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IIrtSyncLineDepthChecker lineDepthChecker,
      PnIrtSyncRole pnIrtSyncRole)
    {
      if (syncMasterInterfaceSubmodule == null || synchronizedParticipants == null || !lineDepthChecker.IrtSyncLineDepthExceedsTheLimit(syncMasterInterfaceSubmodule, synchronizedParticipants))
        return;
      IConfigBase configObject = syncMasterInterfaceSubmodule.GetConfigObject();
      checkData.SetReturnCode(configObject, (ActionReturnCode) 1);
      // The first message parameter is the localized heading for the role, rendered with the
      // invariant culture, and is empty for roles other than SecMaster and SyncMaster; the literal
      // 64 is passed as the third parameter.
      checkData.Log(configObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MAX_IRT_SYNC_LINE_DEPTH_EXCEEDED", new MessageCellParameters((ILocationNavigator) null, new object[3]
      {
        (object) (pnIrtSyncRole == PnIrtSyncRole.SecMaster ? new MultiLanguageString("Heading_SecondarySyncMaster", typeof (PNFunctions)).ToString(CultureInfo.InvariantCulture) : (pnIrtSyncRole == PnIrtSyncRole.SyncMaster ? new MultiLanguageString("Heading_SyncMaster", typeof (PNFunctions)).ToString(CultureInfo.InvariantCulture) : string.Empty)),
        (object) AttributeUtilities.GetSubmoduleNameWithContainer(syncMasterInterfaceSubmodule),
        (object) 64
      }));
    }

    /// <summary>
    /// Logs a message to the default feedback context when no check data is available. The domain's
    /// name is always the first message parameter and the caller's parameters follow it, e.g.
    /// parameters ["X", "Y"] give [domainName, "X", "Y"].
    /// </summary>
    private static void CreateMessage(IAcfDomain acfSyncDomain, string messageId, string[] parameters)
    {
      Siemens.Automation.CommonServices.IFeedbackContext context = acfSyncDomain.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext;
      object[] messageParameters = new object[1]
      {
        (object) AttributeUtilities.GetName((IConfigObject) acfSyncDomain.ConfigObject)
      };
      if (parameters != null)
      {
        int length = messageParameters.Length;
        // The array grows by the number of extra parameters and they are copied in after the
        // domain name; null parameters leave just the name.
        Array.Resize<object>(ref messageParameters, length + parameters.Length);
        parameters.CopyTo((Array) messageParameters, length);
      }
      context.Log("AcfDomainManagement", messageId, DisplayStrategy.Consistencycheck, new MessageCellParameters((ILocationNavigator) null, "", false, messageParameters));
    }

    /// <summary>
    /// Returns false at the first local port whose partner link fails the deactivation test, so at
    /// most one port is reported per call.
    /// </summary>
    private static bool CheckPartnerPortsDeactivation(
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland,
      IConfigObjectCollection lPorts)
    {
      foreach (IConfigBase localPort in (IEnumerable) lPorts)
      {
        foreach (IConfigBase partnerPort in Utility.GetPartnerPorts((IConfigObject) localPort))
        {
          if (!SyncDomainConsistencyChecker.CheckPnPortDeactivaton(checkData, irtTopIsland, localPort, partnerPort))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// A link fails when the partner port's interface belongs to the island and the local port is
    /// deactivated; both must hold. With check data the local port gets the error, with the port
    /// options section as location, and return code 2.
    /// </summary>
    private static bool CheckPnPortDeactivaton(
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IDictionary<IConfigBase, ICollection<IPnFrameData>> irtTopIsland,
      IConfigBase localPort,
      IConfigBase partnerPort)
    {
      if (irtTopIsland.ContainsKey(NavigationUtilities.GetInterfaceOfPort(partnerPort)) && ((IConfigObject) localPort).AttributeAccess.GetAnyAttribute("PnPortDeactivated", new AttributeAccessCode(), false))
      {
        if (checkData != null)
        {
          checkData.Log(localPort, s_FeedbackServiceID, "CC_ERROR_IRT_WITH_DEACTIVATED_PORT", new MessageCellParameters((ILocationNavigator) null, new object[1]
          {
            (object) AttributeUtilities.GetName((IConfigObject) localPort)
          }), string.Format("{0}", (object) "sec_PortOptionsHeader"));
          checkData.SetReturnCode(localPort, (ActionReturnCode) 2);
        }
        return false;
      }
      return true;
    }

    /// <summary>
    /// Produces the "controller not synchronized" message only through the default feedback
    /// context, so with check data present, or when the submodule has no container, nothing is
    /// reported here even though the caller still returns false.
    /// </summary>
    private static void GetControllerErrorMessageForOutput(
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IAcfDomain acfSyncDomain,
      IConfigObject interfaceSubmodule)
    {
      if (checkData != null)
        return;
      IConfigBase container = NavigationUtilities.GetContainer(interfaceSubmodule);
      if (container == null)
        return;
      // The message names the submodule as "container.submodule".
      string submoduleName = AttributeUtilities.GetName((IConfigObject) container) + "." + AttributeUtilities.GetName(interfaceSubmodule);
      SyncDomainConsistencyChecker.CreateMessage(acfSyncDomain, "CC_ERROR_CONTROLLER_NOT_SYNCHRONIZED", new string[1]
      {
        submoduleName
      });
    }

    /// <summary>
    /// Validates the domain name: empty, longer than 64 characters, too long after station name
    /// encoding, or already in use by another PROFINET domain on the subnet. Each failure sets its
    /// own message and return code 2 on the subnet.
    /// </summary>
    private static void CheckConsistencySyncDomainName(
      AcfDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet)
    {
      string domainName = acfSyncDomain.DomainName;
      if (string.IsNullOrEmpty(domainName))
      {
        acfSyncDomain.SetCheckConsistencyMessage(string.Empty, checkData, "CC_ValidationErrorSyncDomainName");
        checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
      }
      // The encoding test runs only for names of 64 characters or fewer; a longer name gets just
      // the "too long" message.
      if (domainName.Length > 64)
      {
        acfSyncDomain.SetCheckConsistencyMessage(string.Empty, checkData, "CC_ValidationErrorSyncDomainNameTooLong");
        checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
      }
      else if (PnNameOfStationConverter.EncodePnNameOfStation(domainName, (string) null, (string) null, out string _, false) == PnNameOfStationConverter.DnsNameConvertStatus.ConvertedNameTooLong)
      {
        acfSyncDomain.SetCheckConsistencyMessage(string.Empty, checkData, "CC_ValidationErrorSyncDomainConvertedNameTooLong");
        checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
      }
      // The uniqueness test is skipped when the subnet has no AcfDomainManagement object.
      if (!(((IConfigObject) subnet).AcfManager.GetAcfByName("AcfDomainManagement") is AcfDomainManagement acfDomainManagement) || acfDomainManagement.IsDomainNameUnique(domainName, PnDomainType.PROFINET))
        return;
      acfSyncDomain.SetCheckConsistencyMessage(string.Empty, checkData, "CC_ValidationErrorSyncDomainNameExists");
      checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
    }

    /// <summary>
    /// Joins the decimal value of each byte without separators; for bytes {1, 23, 4} the result is
    /// "1234".
    /// </summary>
    private static string ConvertByteArrayToString(byte[] sourceArray)
    {
      StringBuilder stringBuilder = new StringBuilder();
      foreach (byte value in sourceArray)
        stringBuilder.Append(((int) value).ToString());
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Counts sync masters and secondary sync masters among the IO connectors of all participants
    /// and reports none, too many, or too many secondaries. It then warns about participants stored
    /// as missing that are no longer part of the domain.
    /// </summary>
    private static void CheckSyncMasterCounts(
      AcfDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet)
    {
      int syncMasterCount = 0;
      int secondarySyncMasterCount = 0;
      string name = AttributeUtilities.GetName((IConfigObject) acfSyncDomain.ConfigObject);
      int domain = DomainManagementUtility.GetNumberOfDomain(acfSyncDomain.ConfigObject, name);
      // Messages point to the domain's participants section, e.g. "secSync_3_ParticipantsHeader"
      // for domain number 3.
      string path = string.Format("{0}{1}_ParticipantsHeader", (object) "secSync_", (object) domain.ToString());
      ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) ((IConfigObject) acfSyncDomain.ConfigObject).LinkAccess.GetLinkedObject((int) DomainData.Subnet), "LogicalNet", path, string.Empty);
      foreach (ICoreObject participantsCore in acfSyncDomain.ParticipantsCore)
      {
        List<ICoreObject> ioConnectors = NavigationUtilities.GetIOConnectors(participantsCore);
        if (ioConnectors != null)
        {
          foreach (ICoreObject coreObject in ioConnectors)
          {
            // An IO device connector counts only when it is connected; every other connector, such
            // as the controller's, always counts.
            if (!Utility.IsIODevice(coreObject.GetConfigObject()) || DomainManagementUtility.IsIOConnectorConnected(coreObject))
            {
              switch (PnAttributeUtility.GetAdjustedSyncRole(coreObject))
              {
                case PnIrtSyncRole.SyncMaster:
                // A SyncAndSecSync role counts as a sync master, not as a secondary one.
                case PnIrtSyncRole.SyncAndSecSync:
                  ++syncMasterCount;
                  continue;
                case PnIrtSyncRole.SecMaster:
                  ++secondarySyncMasterCount;
                  continue;
                default:
                  continue;
              }
            }
          }
        }
      }
      AttributeAccessCode accessCode = new AttributeAccessCode();
      // The stored missing participants form one tab-separated string; the access code records
      // whether the attribute could be read, which decides both the message variant below and
      // whether the comparison at the end runs.
      string[] missingParticipants = ((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute<string>("PnSyncDomainMissingParticipants", accessCode, string.Empty).Split('\t');
      // The error branches exclude each other in this order: no sync master, more than one sync
      // master, more than one secondary. A secondary count is therefore only reported when exactly
      // one sync master exists.
      if (syncMasterCount == 0)
      {
        // The upload variant names the first stored missing participant; it is used only when that
        // entry differs from a single space and the attribute was readable.
        if (missingParticipants[0] != " " && accessCode.IsOkay)
          acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnIrtSyncRole", checkData, "CC_ERROR_NO_SYNC_MASTER_UPLOAD", locationNavigator, missingParticipants[0]);
        else
          acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnIrtSyncRole", checkData, "CC_ERROR_NO_SYNC_MASTER", locationNavigator, (string[]) null);
        checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
      }
      else if (syncMasterCount > 1)
      {
        acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnIrtSyncRole", checkData, "CC_ERROR_SYNC_MASTER_COUNT", locationNavigator, (string[]) null);
        checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
      }
      else if (secondarySyncMasterCount > 1)
      {
        acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnIrtSyncRole", checkData, "CC_ERROR_SEC_SYNC_MASTER_COUNT", locationNavigator, (string[]) null);
        checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
      }
      // Without a readable missing participants attribute, the comparison is skipped.
      if (!accessCode.IsOkay)
        return;
      IConfigObjectCollection configObjectCollection = ((IConfigObject) acfSyncDomain.ConfigObject).LinkAccess.GetObjectCollection((int) DomainData.InterfaceSubmodules);
      List<string> participantNames = new List<string>();
      // The domain's interface submodules are named as "container.submodule", the same form the
      // stored names are compared against.
      foreach (IConfigBase configBase in (IEnumerable) configObjectCollection)
        participantNames.Add(Utility.GetNameWithContainer(configBase));
      StringBuilder stringBuilder = new StringBuilder();
      foreach (string participant in missingParticipants)
      {
        // Each stored name not found among the current interface submodules is added with a " , "
        // separator.
        if (!participantNames.Contains(participant))
          stringBuilder.Append(participant + " , ");
      }
      if (stringBuilder.Length <= 0 || configObjectCollection == null || ((ICollection) configObjectCollection).Count <= 0)
        return;
      // The last three characters are the trailing separator; "A , B , " becomes "A , B". No
      // warning is given when the domain has no interface submodules.
      stringBuilder.Remove(stringBuilder.Length - 3, 3);
      acfSyncDomain.SetCheckConsistencyMessageWithLocation("PnIrtSyncRole", checkData, "CC_WARNING_SYNC_PARTICIPANTS_MISSING", locationNavigator, stringBuilder.ToString());
      checkData.SetReturnCode(subnet, (ActionReturnCode) 1);
    }

    /// <summary>
    /// Checks the red bandwidth against the maximum red size. At bandwidth level 5 each
    /// controller's bandwidth per phase is checked; at any other level the domain's whole
    /// calculated IRT part is compared once.
    /// </summary>
    private static void CheckMaxSizeRedPeriod(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet)
    {
      long maxSizeRed = DomainManagementUtility.GetMaxSizeRed(acfSyncDomain);
      AttributeAccessCode accessCode = new AttributeAccessCode();
      // PnIrtBandwidthLevel defaults to 3 when it cannot be read, which selects the whole-domain
      // comparison.
      if ((int) ((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute("PnIrtBandwidthLevel", accessCode, (byte) 3) == 5)
      {
        foreach (IConfigBase controllerInterface in NavigationUtilities.GetControllerInterfacesOfSyncDomain((IConfigObject) acfSyncDomain.ConfigObject))
        {
          List<ICytatoOutputBandwidthsForPhases> bandwidthsForPhases = acfSyncDomain.GetBandwidthsForPhases(controllerInterface);
          // Controllers for which the domain returns no per-phase bandwidth list are skipped.
          if (bandwidthsForPhases != null)
            SyncDomainConsistencyChecker.CheckBandWidthSize(acfSyncDomain, checkData, subnet, maxSizeRed, bandwidthsForPhases);
        }
      }
      else
      {
        // Equal values pass, e.g. a calculated part of 100 with a maximum of 100 gives no error,
        // while 101 does.
        if (acfSyncDomain.SlcAndCytatoResults.CalculatedPartIrt <= maxSizeRed)
          return;
        ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage("PnMaxIoCyclicBandwidth", checkData, "CC_ERROR_MAX_RED_BW_EXCEEDED", (string[]) null);
        checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
      }
    }

    /// <summary>
    /// Compares input and output bandwidth of every phase separately with the maximum, so one phase
    /// can produce two errors. Phase, measured value and limit are passed as invariant culture
    /// text.
    /// </summary>
    private static void CheckBandWidthSize(
      AcfDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet,
      long maxSizeRed,
      List<ICytatoOutputBandwidthsForPhases> bandwidthsForPhases)
    {
      foreach (ICytatoOutputBandwidthsForPhases bandwidthsForPhase in bandwidthsForPhases)
      {
        if (bandwidthsForPhase.InputBandwidth > maxSizeRed)
        {
          acfSyncDomain.SetCheckConsistencyMessage("PnMaxIoCyclicBandwidth", checkData, "CC_ERROR_MAX_RED_BW_EXCEEDED_INPUT", bandwidthsForPhase.Phase.ToString(CultureInfo.InvariantCulture), bandwidthsForPhase.InputBandwidth.ToString(CultureInfo.InvariantCulture), maxSizeRed.ToString(CultureInfo.InvariantCulture));
          checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
        }
        if (bandwidthsForPhase.OutputBandwidth > maxSizeRed)
        {
          acfSyncDomain.SetCheckConsistencyMessage("PnMaxIoCyclicBandwidth", checkData, "CC_ERROR_MAX_RED_BW_EXCEEDED_OUTPUT", bandwidthsForPhase.Phase.ToString(CultureInfo.InvariantCulture), bandwidthsForPhase.OutputBandwidth.ToString(CultureInfo.InvariantCulture), maxSizeRed.ToString(CultureInfo.InvariantCulture));
          checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
        }
      }
    }

    /// <summary>
    /// Reports every synchronized participant that is not a master and has multiple IOCRs
    /// generated. The message names the owner of one interface: the last IO device interface whose
    /// startup mode is Advanced_SMode_NotActive or Both, or else the first IO controller interface.
    /// </summary>
    private static void CheckMultipleIocrExistence(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      IConfigObject configObject = acfSyncDomain.IOControllerInterfaces.FirstOrDefault<ICoreObject>().GetConfigObject();
      foreach (ICoreObject ioDeviceInterface in acfSyncDomain.IODeviceInterfaces)
      {
        AttributeAccessCode accessCode = new AttributeAccessCode();
        // The startup mode defaults to 0 when the attribute cannot be read.
        PnIrtArStartupMode startupMode = (PnIrtArStartupMode) ((IConfigObject) ioDeviceInterface.GetConfigObject()).AttributeAccess.GetAnyAttribute<int>("PnIrtArStartupMode", accessCode, 0);
        if (startupMode == PnIrtArStartupMode.Advanced_SMode_NotActive || startupMode == PnIrtArStartupMode.Both)
          configObject = ioDeviceInterface.GetConfigObject();
      }
      foreach (IConfigObject synchronizedParticipant in acfSyncDomain.SynchronizedParticipants)
      {
        if (!DeviceItemType.IsMaster((IConfigObject) synchronizedParticipant.ConfigObject) && SubmoduleGranularUtility.IsMultipleIOCRsGenerated(synchronizedParticipant.ConfigObject))
        {
          string name = AttributeUtilities.GetName((IConfigObject) NavigationUtilities.GetOwnerOfInterface(configObject.ConfigObject));
          acfSyncDomain.SetCheckConsistencyMessage("PnIrtArStartupMode", checkData, "CC_ERROR_IRT_ADVANCED_SMODE_NOTACTIVE_NIOCR_NOTALLOWED", name);
          // The return code is set on the participant itself, not on the subnet, so each offending
          // participant is marked.
          checkData.SetReturnCode((IConfigBase) synchronizedParticipant, (ActionReturnCode) 2);
        }
      }
    }

    /// <summary>
    /// Reports an error when the synchronized participants do not share an advanced startup mode.
    /// It is skipped entirely when the domain also has IRT flex devices.
    /// </summary>
    private static void CheckSupportedArStartupModes(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet)
    {
      if (acfSyncDomain.HasDevicesUsingIrtFlex)
        return;
      bool participantWithoutActiveMode = false;
      bool participantWithoutNotActiveMode = false;
      foreach (IConfigObject synchronizedParticipant in acfSyncDomain.SynchronizedParticipants)
      {
        List<PnIrtArStartupMode> irtArStartupModes = Utility.GetSupportedIrtArStartupModes((IConfigBase) synchronizedParticipant);
        bool supportsNotActive = false;
        bool supportsActive = false;
        // Only Advanced_SMode_Active and Advanced_SMode_NotActive are looked at; other supported
        // modes are ignored.
        foreach (PnIrtArStartupMode pnIrtArStartupMode in irtArStartupModes)
        {
          switch (pnIrtArStartupMode)
          {
            case PnIrtArStartupMode.Advanced_SMode_Active:
              supportsActive = true;
              continue;
            case PnIrtArStartupMode.Advanced_SMode_NotActive:
              supportsNotActive = true;
              continue;
            default:
              continue;
          }
        }
        // A participant without Active support is counted as lacking Active, whether or not it
        // supports NotActive; a participant with Active but not NotActive is counted as lacking
        // NotActive; one supporting both counts as neither.
        if (!supportsNotActive && !supportsActive)
          participantWithoutActiveMode = true;
        else if (!supportsActive)
          participantWithoutActiveMode = true;
        else if (!supportsNotActive)
          participantWithoutNotActiveMode = true;
        // The flags carry over between participants. For example, participant A supporting only
        // NotActive and participant B supporting only Active set both flags after B, which gives
        // one error and ends the loop.
        if (participantWithoutNotActiveMode & participantWithoutActiveMode)
        {
          ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage("PnIrtArStartupMode", checkData, "CC_ERROR_NOTCOMMONSTARTUPMODE", (string[]) null);
          checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
          break;
        }
      }
    }

    /// <summary>
    /// Checks that the secondary sync master can be reached from the sync master within three hops
    /// between interfaces. A breadth-first walk from the sync master's ports assigns each interface
    /// a depth and stops expanding past depth 3; if the secondary is never dequeued an error names
    /// both masters.
    /// </summary>
    private static void CheckSyncMasterDistances(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet)
    {
      IConfigObject syncMaster = (IConfigObject)acfSyncDomain.SyncMaster;
      if (syncMaster == null)
        return;
      IConfigObject secondarySyncMaster = (IConfigObject)acfSyncDomain.SecondarySyncMaster;
      // Both masters must exist; otherwise there is no distance to check.
      if (secondarySyncMaster == null)
        return;
      Dictionary<IConfigObject, HashSet<IConfigObject>> visitedPortsByInterface = new Dictionary<IConfigObject, HashSet<IConfigObject>>();
      IConfigObjectCollection syncMasterPorts = NavigationUtilities.GetPortModules(syncMaster);
      Queue<IConfigObject> portQueue = new Queue<IConfigObject>();
      Dictionary<IConfigObject, int> depthByInterface = new Dictionary<IConfigObject, int>();
      depthByInterface.Add(syncMaster, 0);
      foreach (IConfigObject port in (IEnumerable) syncMasterPorts)
        portQueue.Enqueue(port);
      visitedPortsByInterface.Add(syncMaster, new HashSet<IConfigObject>());
      bool secondaryFound = false;
      while (portQueue.Count > 0)
      {
        IConfigObject port = portQueue.Dequeue();
        IConfigObject interfaceOfPort = NavigationUtilities.GetInterfaceOfPort(port);
        // The secondary is found when one of its ports is dequeued. Ports are only queued for
        // interfaces of depth 3 or less, so a chain sync master, A, B, secondary (depth 3) passes,
        // while sync master, A, B, C, secondary (depth 4) fails.
        if (interfaceOfPort == secondarySyncMaster)
        {
          secondaryFound = true;
          break;
        }
        if (!visitedPortsByInterface.ContainsKey(interfaceOfPort))
          visitedPortsByInterface.Add(interfaceOfPort, new HashSet<IConfigObject>());
        // A port already seen is skipped, which stops loops in ring topologies from refilling the
        // queue.
        if (!visitedPortsByInterface[interfaceOfPort].Contains(port))
        {
          visitedPortsByInterface[interfaceOfPort].Add(port);
          int interfaceDepth;
          // Every queued port belongs to an interface that already has a depth; if one does not,
          // the method returns without any message.
          if (!depthByInterface.TryGetValue(interfaceOfPort, out interfaceDepth))
            return;
          foreach (IConfigObject partnerPort in (IEnumerable) port.LinkAccess.GetLinkedObjects((int) DeviceItemData.PortToPorts))
          {
            IConfigObject partnerInterface = NavigationUtilities.GetInterfaceOfPort(partnerPort);
            if (!visitedPortsByInterface.ContainsKey(partnerInterface))
              visitedPortsByInterface.Add(partnerInterface, new HashSet<IConfigObject>());
            // The partner port is marked visited before its interface's ports are queued, so when
            // it is dequeued it is skipped and the walk does not go back over the link it arrived
            // on; the other ports of that interface are still followed.
            visitedPortsByInterface[partnerInterface].Add(partnerPort);
            int partnerDepth;
            int knownDepth;
            // An interface keeps the first depth it gets, which in breadth-first order is its
            // smallest hop count from the sync master.
            if (depthByInterface.TryGetValue(partnerInterface, out knownDepth))
            {
              partnerDepth = knownDepth;
            }
            else
            {
              partnerDepth = interfaceDepth + 1;
              depthByInterface.Add(partnerInterface, partnerDepth);
            }
            if (partnerDepth <= 3)
            {
              IConfigObjectCollection partnerPorts = NavigationUtilities.GetPortModules(partnerInterface);
              foreach (IConfigObject nextPort in (IEnumerable) partnerPorts)
                portQueue.Enqueue(nextPort);
            }
          }
        }
      }
      if (secondaryFound)
        return;
      string syncMasterName = AttributeUtilities.GetSubmoduleNameWithContainer(syncMaster);
      string secondarySyncMasterName = AttributeUtilities.GetSubmoduleNameWithContainer(secondarySyncMaster);
      acfSyncDomain.SetCheckConsistencyMessage("PnIrtSyncRole", checkData, "CC_ERROR_SYNCMASTERDISTANCE_VERYHIGH", syncMasterName, secondarySyncMasterName);
      checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
    }

    /// <summary>
    /// Reports an error when the domain has IRT flex devices together with a secondary sync master.
    /// </summary>
    private static void CheckSynchronisationRole(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet)
    {
      if (!acfSyncDomain.HasDevicesUsingIrtFlexWithSecondarySyncMaster)
        return;
      ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage((string) null, checkData, "CC_ERROR_NO_SEC_SYNCMASTER_WITH_IRT_FLEX");
      checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
    }

    /// <summary>
    /// When IRT flex is enabled, reads the communication classes supported by the sync master's IO
    /// controller parent and reports mixed IRT top and IRT flex operation. Nothing is checked
    /// without a sync master or IO controller.
    /// </summary>
    private static void CheckIRTSettings(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigBase subnet)
    {
      if (!acfSyncDomain.IsIRTflexEnabled)
        return;
      IConfigBase syncMaster = acfSyncDomain.SyncMaster;
      IConfigBase ioController = syncMaster == null ? (IConfigBase) null : NavigationUtilities.GetIOController((IConfigObject) syncMaster);
      if (ioController == null)
        return;
      // IsoattributesComm is only the starting value; it matches neither case below, so a missing
      // parent gives no message.
      PnIoFrameClass pnIoFrameClass = PnIoFrameClass.IsoattributesComm;
      IConfigObject parent = NavigationUtilities.GetParent((IConfigObject) ioController);
      AttributeAccessCode accessCode = new AttributeAccessCode();
      if (parent != null)
        pnIoFrameClass = (PnIoFrameClass) (byte) parent.AttributeAccess.GetAnyAttribute<uint>("PnIoSuppCommClasses", accessCode, 0U);
      switch (pnIoFrameClass)
      {
        // IrtsyncComm conflicts with IRT top devices and FastChainComm with IRT flex devices; both
        // raise the same mixed operation error naming the domain and the subnet.
        case PnIoFrameClass.IrtsyncComm:
          if (!acfSyncDomain.HasDevicesUsingIrtTop)
            break;
          ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage((string) null, checkData, "CC_MixedOperation_IRTTop_IRTFlex_at_SyncDomain", AttributeUtilities.GetName((IConfigObject) acfSyncDomain.ConfigObject), AttributeUtilities.GetName((IConfigObject) subnet));
          checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
          break;
        case PnIoFrameClass.FastChainComm:
          if (!acfSyncDomain.HasDevicesUsingIrtFlex)
            break;
          ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage((string) null, checkData, "CC_MixedOperation_IRTTop_IRTFlex_at_SyncDomain", AttributeUtilities.GetName((IConfigObject) acfSyncDomain.ConfigObject), AttributeUtilities.GetName((IConfigObject) subnet));
          checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
          break;
      }
    }

    /// <summary>
    /// Checks the port topology from the sync master. First a recursive walk over all linked ports
    /// collects the visited ports and reports forbidden connections; then each synchronized
    /// participant that supports IRT top and has a port outside that walk is reported as not
    /// connected.
    /// </summary>
    private static void CheckConsistencyPortTopology(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      AttributeAccessCode accessCode = new AttributeAccessCode();
      List<IConfigBase> visitedPorts = new List<IConfigBase>();
      IConfigBase syncMaster = acfSyncDomain.SyncMaster;
      if (syncMaster == null)
        return;
      bool synchronized = true;
      // The walk starts only from sync master ports that have at least one partner port; the port
      // is passed as both current and previous port, with synchronized set to true.
      foreach (IConfigObject configObject in NavigationUtilities.GetPortModulesSorted((IConfigObject) syncMaster))
      {
        if (Utility.GetPartnerPorts(configObject).Count != 0)
          SyncDomainConsistencyChecker.DeepSearch(acfSyncDomain, checkData, synchronized, configObject, configObject, visitedPorts);
      }
      // The compile scope argument is optional; when it is missing or not a core object, no IO
      // device is excluded below.
      ICoreObject compileScope = ((IMethodData) checkData).Arguments["CompileScope"] as ICoreObject;
      foreach (IConfigBase participant in (IEnumerable) acfSyncDomain.Participants)
      {
        // The flag is per participant and is set by any of its connectors, so at most one "no
        // connection" error is reported per participant.
        bool isNotConnected = false;
        SyncRoleEventSource.Logger.AssignDeviceInfo(participant);
        List<ICoreObject> ioConnectors = NavigationUtilities.GetIOConnectors(participant.CoreObject);
        if (ioConnectors != null)
        {
          SyncRoleEventSource.Logger.LogSyncRole(ioConnectors);
          foreach (ICoreObject ioConnector in ioConnectors)
          {
            bool isIRTTopSupported = false;
            PnIrtSyncRole syncRole = PnAttributeUtility.GetAdjustedSyncRole(ioConnector);
            // IO device connectors assigned to a device outside the compile scope are left out of
            // the connection test.
            if (!SyncDomainConsistencyChecker.IsOutOfCompileScopeIODevice(ioConnector, compileScope))
              SyncDomainConsistencyChecker.CheckIRTTopSupported(accessCode, visitedPorts, participant, ref isNotConnected, ioConnector, ref isIRTTopSupported, syncRole);
          }
          if (isNotConnected)
          {
            // The location opens the participant in the topological view; the message names the
            // sync master and the participant.
            ILocationNavigator locationNavigator = syncMaster.HwcnBasicsFacade.CreateLocationNavigator((object) participant, (string) null, "Topological");
            acfSyncDomain.SetCheckConsistencyMessageWithLocation("PortSetting", checkData, "CC_ERROR_NO_CONNECTION", locationNavigator, AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject) syncMaster), AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject) participant));
            checkData.SetReturnCode(participant, (ActionReturnCode) 2);
          }
        }
      }
    }

    /// <summary>
    /// Returns true only when a compile scope is given and the connector is an assigned IO device
    /// connector that is not connected to that scope; every other case counts as inside the scope.
    /// </summary>
    private static bool IsOutOfCompileScopeIODevice(
      ICoreObject ioConnector,
      ICoreObject compileScope)
    {
      if (compileScope == null)
        return false;
      if (!IntegratedSharedIAndIoDeviceService.IsIODeviceConnector(ioConnector))
        return false;
      if (!IntegratedSharedIAndIoDeviceService.IsConnectorAssigned(ioConnector))
        return false;
      return !IntegratedSharedIAndIoDeviceService.IsConnectedTo(ioConnector, compileScope);
    }

    /// <summary>
    /// Decides IRT top support only for connectors with the Sync role and then runs the port
    /// connection test. A master-type connector takes the result from the controller; a connector
    /// linked to an IO system takes it from whether the connector's frame data RT class is Classic.
    /// </summary>
    private static void CheckIRTTopSupported(
      AttributeAccessCode ac,
      ICollection<IConfigBase> visitedPorts,
      IConfigBase interfaceSubmodule,
      ref bool isNotConnected,
      ICoreObject ioConnector,
      ref bool isIRTTopSupported,
      PnIrtSyncRole syncRole)
    {
      // Connectors with any other sync role leave the flag unchanged and are not tested.
      if (syncRole != PnIrtSyncRole.Sync)
        return;
      IConfigObject configObject = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(ioConnector);
      // The ac.GetNew() call gives this read its own access code instead of reusing the shared
      // one.
      if (configObject.AttributeAccess.GetAnyAttribute<bool>("IsMasterType", ac.GetNew(), false))
        isIRTTopSupported = SdbUtility.IsControllerIrtTop(interfaceSubmodule);
      else if (configObject.LinkAccess.GetLinkedObject((int) DeviceItemData.HeadModuleToMastersystem) != null)
        isIRTTopSupported = SdbUtility.GetRtClassfromFrameDataListOf(configObject.ConfigObject.CoreObject) == PnRtClass.Classic;
      SyncDomainConsistencyChecker.CheckLocalPortConnection(ref isNotConnected, visitedPorts, (IConfigObject) interfaceSubmodule, isIRTTopSupported);
    }

    /// <summary>
    /// Marks the participant as not connected when IRT top is supported and any of its ports was
    /// not reached by the walk from the sync master. The flag is only ever set to true here, never
    /// cleared.
    /// </summary>
    private static void CheckLocalPortConnection(
      ref bool isNotConnected,
      ICollection<IConfigBase> visitedPorts,
      IConfigObject interfaceSubmodule,
      bool isIRTTopSupported)
    {
      if (!isIRTTopSupported)
        return;
      foreach (IConfigBase configBase in (IEnumerable) NavigationUtilities.GetPortModules(interfaceSubmodule))
      {
        if (!visitedPorts.Contains(configBase))
          isNotConnected = true;
      }
    }

    /// <summary>
    /// Recursive depth-first walk over port links starting at the sync master. It adds every port
    /// of each reached interface to the shared visited list, and reports when an interface of this
    /// domain with a synchronized connector is reached through a link whose previous interface was
    /// not synchronized.
    /// </summary>
    private static void DeepSearch(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      bool synchronized,
      IConfigBase currentPort,
      IConfigBase previousPort,
      List<IConfigBase> visitedPort)
    {
      IConfigBase interfaceOfPort = NavigationUtilities.GetInterfaceOfPort(currentPort);
      IConfigBase syncDomainOfInterface = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject) interfaceOfPort);
      // The connection rule is checked only for interfaces that belong to this domain; interfaces
      // in other domains or in none are still walked through.
      if (syncDomainOfInterface != null && syncDomainOfInterface.Equals((object) acfSyncDomain.ConfigObject))
      {
        bool hasSynchronizedConnector = false;
        List<ICoreObject> ioConnectors = NavigationUtilities.GetIOConnectors(((IConfigObject) interfaceOfPort).CoreObject);
        Dictionary<int, List<IPnFrameData>> numToFrameData = new Dictionary<int, List<IPnFrameData>>();
        // Only controller interfaces carry a frame list; for other interfaces the dictionary stays
        // empty, so their master-type connectors are always filtered out.
        if (AttributeUtilities.IsControllerInterfaceSubmodule((IConfigObject) interfaceOfPort))
          numToFrameData = AttributeUtilities.GetPnFrameList((IConfigObject) interfaceOfPort);
        foreach (ICoreObject coreObject in ioConnectors)
        {
          bool isMaster;
          CoreAttributeAccess.GetAttribute<bool>(coreObject, "IsMasterType", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out isMaster, false, true);
          bool filterConnector = SyncDomainConsistencyChecker.GetFilterConnector(numToFrameData, coreObject, isMaster);
          // A connector counts as synchronized when its adjusted role is Sync and it is not
          // filtered out for missing frame data or a missing IO system link.
          if (PnAttributeUtility.GetAdjustedSyncRole(coreObject) == PnIrtSyncRole.Sync && !filterConnector)
            hasSynchronizedConnector = true;
        }
        // Synchronized here is the flag of the previous interface. The message names the domain
        // and the interface of the previous port, and the domain's config object gets return code
        // 2.
        if (!synchronized & hasSynchronizedConnector)
        {
          acfSyncDomain.SetCheckConsistencyMessage("PortSetting", checkData, "CC_ERROR_NOT_ALLOWED_RT_INTERCONN", acfSyncDomain.Name, AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject) NavigationUtilities.GetInterfaceOfPort((IConfigObject) previousPort)));
          checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 2);
        }
      }
      foreach (IConfigBase portModule in (IEnumerable) NavigationUtilities.GetPortModules((IConfigObject) interfaceOfPort))
      {
        List<IConfigBase> partnerPorts = Utility.GetPartnerPorts((IConfigObject) portModule);
        // Each port is handled once across the whole walk; the list is shared by all recursive
        // calls and later read by the not-connected test.
        if (!visitedPort.Contains(portModule))
        {
          visitedPort.Add(portModule);
          if (partnerPorts.Count != 0)
          {
            List<ICoreObject> ioConnectors = NavigationUtilities.GetIOConnectors(portModule.CoreObject.GetLinkedObject(DeviceItemData.Interface));
            // The flag is recomputed for this interface before descending: it is true when a
            // connector with an IO system or a master system carrier has a role other than None
            // and the interface belongs to this domain.
            synchronized = false;
            foreach (ICoreObject ioConnector in ioConnectors)
            {
              if (SyncDomainConsistencyChecker.CheckIOSystemExistsOnInterface(interfaceOfPort.HwcnBasicsFacade.GetConfigObject(ioConnector)) || DeviceItemType.IsMastersystemCarrier(ioConnector))
              {
                if (PnAttributeUtility.GetAdjustedSyncRole(ioConnector) != PnIrtSyncRole.None && syncDomainOfInterface != null && syncDomainOfInterface.Equals((object) acfSyncDomain.ConfigObject))
                  synchronized = true;
              }
            }
            foreach (IConfigBase partnerPort in partnerPorts)
            {
              // Partners already visited are not entered again, which stops the recursion in ring
              // topologies.
              if (!visitedPort.Contains(partnerPort))
                SyncDomainConsistencyChecker.DeepSearch(acfSyncDomain, checkData, synchronized, partnerPort, portModule, visitedPort);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true when a connector should be ignored for synchronization. A master connector is
    /// ignored when the frame list has no entry, or an empty one, under the hash of its Id; any
    /// other connector is ignored when it has no link to an IO system.
    /// </summary>
    private static bool GetFilterConnector(
      IDictionary<int, List<IPnFrameData>> fullFrameList,
      ICoreObject ioConnectorPort,
      bool isMaster)
    {
      if (isMaster)
      {
        List<IPnFrameData> frameDataList;
        if (!fullFrameList.TryGetValue(ioConnectorPort.Id.GetHashCode(), out frameDataList) || frameDataList.Count == 0)
          return true;
      }
      else if (ioConnectorPort.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem, GetLinkedObjectsFlags.SkipValidation) == null)
        return true;
      return false;
    }

    /// <summary>
    /// True only when the connector's config object exists and links to an IO system.
    /// </summary>
    private static bool CheckIOSystemExistsOnInterface(IConfigObject ioConnectorObject)
    {
      if (ioConnectorObject == null || ioConnectorObject.LinkAccess.GetLinkedObject((int) DeviceItemData.HeadModuleToMastersystem) == null)
        return false;
      return true;
    }

    /// <summary>
    /// Checks fragmentation settings when fragmentation is active. Controllers with non-RTCY or
    /// one-port fragmentation may have at most one active port, and when such a controller exists,
    /// every IO device interface that has a controller and is not IRT top causes an error; only the
    /// first one is reported.
    /// </summary>
    private static void CheckFragmentationConsistency(
      IConfigBase subnet,
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      string fragmentingInterfaceName = (string) null;
      bool checkActivePorts = true;
      bool hasNonRtcyFragmentation = false;
      if (!acfSyncDomain.IsFragmentationActive)
        return;
      foreach (IConfigBase controllerSubmodule in acfSyncDomain.AllControllerSubmodulesInDomain)
      {
        // Only controller submodules whose interface is not synchronized are examined.
        if (!Utility.IsInterfaceSynchronized(controllerSubmodule.CoreObject))
        {
          PnIrtFragmentationMode fragmentationMode = (PnIrtFragmentationMode) ((IConfigObject) controllerSubmodule).AttributeAccess.GetAnyAttribute<byte>("PnIrtFragmentationMode", new AttributeAccessCode(), (byte) 0);
          switch (fragmentationMode)
          {
            case PnIrtFragmentationMode.RTCYcFragmentation:
            case PnIrtFragmentationMode.BothCyclicFragmentations:
              continue;
            case PnIrtFragmentationMode.NonRTCYcFragmentation:
            // Both non-RTCY and one-port fragmentation record the interface name used in the later
            // device message; when several controllers qualify, the last one examined is named.
            case PnIrtFragmentationMode.OnePortFragmentation:
              fragmentingInterfaceName = Utility.GetNameWithContainer(controllerSubmodule);
              hasNonRtcyFragmentation = true;
              // The active port count is only checked while no earlier controller had a mode
              // outside the listed ones; see the default case.
              if (checkActivePorts)
              {
                IConfigObjectCollection portModules = NavigationUtilities.GetPortModules((IConfigObject) controllerSubmodule);
                int activePortCount = 0;
                foreach (object port in (IEnumerable) portModules)
                {
                  if (!PortUtility.IsPortDeactivated((IConfigObject) port))
                  {
                    // The error is logged as soon as a second active port is found, e.g. ports 1
                    // and 2 active with port 3 deactivated gives one error on reaching port 2; the
                    // break leaves only the port loop.
                    if (++activePortCount > 1)
                    {
                      checkData.Log(controllerSubmodule, "DomainManagementFeedback", "CC_ERROR_ONE_PORT_FRAG_MODE_WITH_MULTIPLE_PORTS_ACTIVE", new MessageCellParameters((ILocationNavigator) null, string.Empty, false, new object[2]
                      {
                        (object) acfSyncDomain.Name,
                        (object) Utility.GetNameWithContainer(controllerSubmodule)
                      }), "sec_InterfaceOptionsHeader");
                      checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
                      break;
                    }
                  }
                }
              }
              break;
            default:
              // Any mode other than the listed ones and RTCYCFragLowerIsFrag turns the port count
              // off for all controllers examined after this one, so the result depends on the
              // order of controllers.
              if (fragmentationMode != PnIrtFragmentationMode.RTCYCFragLowerIsFrag)
                checkActivePorts = false;
              continue;
          }
        }
      }
      if (!hasNonRtcyFragmentation)
        return;
      // Interfaces are wrapped one at a time as typed model objects; each is disposed by the using
      // block, also when continue or return leaves it.
      foreach (ITypedModelObjectPNInterface deviceInterface in acfSyncDomain.IODeviceInterfacesWithIDeviceInterfaces.Select<ICoreObject, ITypedModelObjectPNInterface>((Func<ICoreObject, ITypedModelObjectPNInterface>) (coreIoDeviceIf => TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(coreIoDeviceIf, acfSyncDomain.ConfigObject.HwcnBasicsFacade))))
      {
        using (deviceInterface)
        {
          // Devices without a controller and IRT top devices are allowed with non-RTCY
          // fragmentation.
          if (deviceInterface.ControllerOfDevice == null || Utility.IsIrtTopDevice(deviceInterface))
            continue;
          string nameWithContainer = Utility.GetNameWithContainer(((ITypedModelObjectBase) deviceInterface).CoreObject);
          // Only the first offending device is reported, naming the fragmenting controller
          // interface and the device interface.
          acfSyncDomain.SetCheckConsistencyMessage("PnIrtFragmentationMode", checkData, "CC_ERROR_NORTCY_FRAG_MODE_WITH_RTCY_DEVICE_EXISTS", fragmentingInterfaceName, nameWithContainer);
          checkData.SetReturnCode(subnet, (ActionReturnCode) 2);
          return;
        }
      }
    }

    /// <summary>
    /// Reports an error when the domain's bandwidth level is above the highest level available for
    /// it; an unreadable level counts as 3.
    /// </summary>
    private static void CheckBandwidthLevelConsistency(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      if (acfSyncDomain == null)
        throw new ArgumentNullException(nameof (acfSyncDomain));
      AttributeAccessCode accessCode = new AttributeAccessCode();
      if ((int) ((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute("PnIrtBandwidthLevel", accessCode, (byte) 3) <= (int) acfSyncDomain.GetMaxAvailableBandwidthLevel(false))
        return;
      ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage("PnIrtBandwidthLevel", checkData, "CC_ValidationErrorMaxBwLevelExceeded", (string[]) null);
      checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 2);
    }

    /// <summary>
    /// With expert mode off, a bandwidth level above 3 and a valid send clock below 250000 are each
    /// reported, so both errors can appear together.
    /// </summary>
    private static void CheckExpertModeConsistency(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      if (acfSyncDomain == null)
        throw new ArgumentNullException(nameof (acfSyncDomain));
      // With expert mode on, this check is skipped entirely; the reduction ratio check covers that
      // case.
      if (((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute("PnIrtSyncDomainExpertMode", new AttributeAccessCode(), false))
        return;
      AttributeAccessCode accessCode = new AttributeAccessCode();
      if ((int) ((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute("PnIrtBandwidthLevel", accessCode, (byte) 3) > 3)
      {
        ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage("PnIrtSyncDomainExpertMode", checkData, "CC_ValidationExpertModeSupportedBwLevel", (string[]) null);
        checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 2);
      }
      // A send clock factor of -1 is left to the send clock check after the second pass, so no
      // expert mode error is raised for it.
      if (acfSyncDomain.SendClockFactor == -1 || acfSyncDomain.SendClock >= 250000L)
        return;
      ((AcfDomain) acfSyncDomain).SetCheckConsistencyMessage("PnIrtSyncDomainExpertMode", checkData, "CC_ValidationExpertModeSupportedSC", (string[]) null);
      checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 2);
    }

    /// <summary>
    /// With expert mode on and a valid send clock below 250000, checks the device reduction ratios
    /// of each controller and stops at the first controller with an error, so at most one such
    /// message is reported.
    /// </summary>
    private static void CheckReductionRatioConsistency(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      if (acfSyncDomain == null)
        throw new ArgumentNullException(nameof (acfSyncDomain));
      if (!((IConfigObject) acfSyncDomain.ConfigObject).AttributeAccess.GetAnyAttribute("PnIrtSyncDomainExpertMode", new AttributeAccessCode(), false) || acfSyncDomain.SendClockFactor == -1 || acfSyncDomain.SendClock >= 250000L)
        return;
      foreach (IConfigBase configBase in acfSyncDomain.AllControllerSubmodulesInDomain)
      {
        if (!SyncDomainConsistencyChecker.CheckPnIoDeviceLocalReductionRatio(acfSyncDomain, checkData, (IConfigObject) configBase))
          break;
      }
    }

    /// <summary>
    /// Reads the frame list stored on the controller interface under the hash of its IO
    /// controller's Id and fails on the first frame with a reduction ratio other than 1, frame
    /// class 3 and a send clock factor below 8. A missing list or entry passes.
    /// </summary>
    private static bool CheckPnIoDeviceLocalReductionRatio(
      AcfDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
      IConfigObject controllerInterfaceSubmodule)
    {
      Dictionary<int, List<IPnFrameData>> pnFrameList = AttributeUtilities.GetPnFrameList(controllerInterfaceSubmodule);
      int hashCode = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.ConfigObject.CoreObject).Id.GetHashCode();
      List<IPnFrameData> frameDataList;
      if (pnFrameList != null && pnFrameList.TryGetValue(hashCode, out frameDataList))
      {
        foreach (IPnFrameData pnFrameData in frameDataList)
        {
          // For example, a frame with ratio 2, class 3 and send clock factor 4 fails; the same
          // frame with factor 8, or with ratio 1, passes.
          if (pnFrameData.DeviceLocalReductionRatio != 1L && pnFrameData.FrameClass == 3L && pnFrameData.SendClockFactor < 8L)
          {
            acfSyncDomain.SetCheckConsistencyMessage("PnIoDeviceLocalReductionRatio", checkData, "CC_ERROR_RR_INCORRECT_WITH_SMALL_SENDCLOCK", (string[]) null);
            checkData.SetReturnCode(acfSyncDomain.ConfigObject, (ActionReturnCode) 2);
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Reports every synchronized participant whose requested IR frame ID range is wider than its
    /// PnIrtMaxRangeIRFrameID limit, and returns false when at least one did.
    /// </summary>
    private static bool CheckMaxRangeIRFrameID(
      AcfSyncDomain acfSyncDomain,
      Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData checkData)
    {
      if (acfSyncDomain == null)
        throw new ArgumentNullException(nameof (acfSyncDomain));
      bool rangeExceeded = false;
      foreach (IConfigObject synchronizedParticipant in acfSyncDomain.SynchronizedParticipants)
      {
        // The limit defaults to 1024 when unreadable; a limit of 0 turns the check off for that
        // participant.
        uint maxRange = synchronizedParticipant.AttributeAccess.GetAnyAttribute("PnIrtMaxRangeIRFrameID", new AttributeAccessCode(), 1024U);
        if (maxRange != 0U)
        {
          int start;
          int end;
          SdbUtility.GetStartEndOfReqFrameIDsList(synchronizedParticipant, out start, out end);
          // The span is end minus start, e.g. start 100 and end 1200 give 1100, which exceeds a
          // limit of 1024.
          if (end - start > (long) maxRange)
          {
            rangeExceeded = true;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ((IConfigObject) synchronizedParticipant.ConfigObject).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", accessCode, (ICompositeAttribute) null);
            // The message location points to the AdvancedOptions composite attribute when the
            // participant has one, and to the advanced options menu otherwise.
            string parameterPath = accessCode.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu";
            ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) synchronizedParticipant, "LogicalNet", parameterPath, string.Empty);
            checkData.Log(synchronizedParticipant.ConfigObject, "DomainManagementFeedback", "CC_ERROR_MAXRANGEIR_FRAMEID_OUT_OF_RANGE", new MessageCellParameters(locationNavigator, new object[1]
            {
              (object) AttributeUtilities.GetName((IConfigObject) synchronizedParticipant)
            }), "PnIrtMaxRangeIRFrameID");
            // Each offending participant gets its own error message and return code 2; the loop
            // does not stop at the first one.
            checkData.SetReturnCode(synchronizedParticipant.ConfigObject, (ActionReturnCode) 2);
          }
        }
      }
      return !rangeExceeded;
    }
  }
}
