/*
 * Exposes settings of a PROFINET IO interface as named property adapters, each built by
 * CreatePropertyAdapter with get and set handlers that read or write attributes of CurrentObject,
 * directly or through PnIOIFCentralBLWrapper. GetAllPropertyAdapterNames lists only the adapters
 * the interface supports, and GetPropertyAdapter maps a name to its factory method, falling back
 * to the base class. Send clock values are shown as factor times 31250. A written value is turned
 * back into a factor, validated, and passed to SetSendClock, which goes either through the sync
 * domain or through the IO system. The alignment adapter stores the position number of the chosen
 * interface and copies that interface's send clock factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Basics.DomainGrid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.Logging;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
   internal class PnIOIFCentralEomPropertyAdapterFactory : BasicInterfaceEomPropertyAdapterFactory
   {
      /// <summary>
      /// Adapter names; the same strings are added by both name lists and matched in the
      /// GetPropertyAdapter switch, so a rename must stay in step across all three.
      /// </summary>
      private const string s_Sendclock = "PnSendClock";
      private const string s_DeviceReplacementWithoutMmc = "DeviceReplacementWithoutExchangeableMedium";
      private const string s_PermitOverwriting = "OverwriteDeviceNames";
      private const string s_CalcBandwidthCyclicIoData = "CalculatedBandwidthForCyclicIoData";
      private const string s_MaxBandwidthCyclicIoData = "MaxBandwidthForCyclicIoData";
      private const string s_SendclockAlignment = "SendClockAlignment";

      /// <summary>
      /// Priority numbers handed to CreatePropertyAdapter for each adapter.
      /// </summary>
      private const int s_SendclockPriorityNumber = 3000;
      private const int s_DeviceReplacementPriorityNumber = 999;
      private const int s_OverwriteDeviceNamesPriorityNumber = 3000;
      private const int s_CalcBandwidthPriorityNumber = 999;
      private const int s_MaxBandwidthCyclicPriorityNumber = 999;
      private const int s_SendclockAlignmentPriorityNumber = 999;

      /// <summary>
      /// Multiplier between a send clock factor and the exposed send clock value, e.g. factor 4 is
      /// shown as 4 × 31250 = 125000.
      /// </summary>
      private const long s_BaseClock = 31250;

      private const int s_SmallestScf = 1;
      private const int s_Default_HighestScf = 128;
      /// <summary>
      /// Upper bound for the factor search in GetSendClockFactorFromSendClockInMillisec. Because
      /// 128 is added before taking the maximum, it is never below 128, even when no factors are
      /// reported as supported.
      /// </summary>
      private int HighestScf
      {
         get
         {
            List<long> scfList = Common.Utility.GetSupportedSendClockFactors(CurrentObject);
            scfList.Add(s_Default_HighestScf);
            return (int)scfList.Max();
         }
      }

      /// <summary>
      /// Divisors allowed between a source factor and an aligned factor; used by
      /// GetPossibleSendClockFactorsForAlignment.
      /// </summary>
      private readonly uint[] m_AlignedScfDivisors = new uint[]{ 1,2,4,8,16,32 };

      public PnIOIFCentralEomPropertyAdapterFactory(IConfigBase currentObject)
         : base(currentObject, true)
      {
      }

      /// <summary>
      /// Send clock and both bandwidth adapters are always listed. Device replacement is listed
      /// only when the wrapper reports it supported. Overwriting is listed only if, in addition,
      /// the overwrite attribute exists and device exchange is currently on. Alignment is listed
      /// only for a supporting, non-decentral-PDEV interface whose controller is sync master or not
      /// in a sync domain with synchronized participants.
      /// </summary>
      public override IList<string> GetAllPropertyAdapterNames()
      {
         var adapterNames = base.GetAllPropertyAdapterNames();
         adapterNames.Add(s_Sendclock);
         adapterNames.Add(s_CalcBandwidthCyclicIoData);
         adapterNames.Add(s_MaxBandwidthCyclicIoData);
         // The wrapper is disposed when the block ends, so every support query is made inside this
         // using block.
         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            if (wrapper.IsDeviceExchangeWithoutMmcSupported())
            {
               adapterNames.Add(s_DeviceReplacementWithoutMmc);
               if (wrapper.IsPnAllowOverwriteNoIActiveAttributeFound() && wrapper.GetDeviceExchange())
               {
                  adapterNames.Add(s_PermitOverwriting);
               }
            }
            if (wrapper.IsSendClockAlignmentSupported() && !wrapper.IsDecentralPDEV())
            {
               if (wrapper.IsControllerSyncMaster() || !wrapper.IsPartOfSyncDomainWithSynchronizedParticipants())
               {
                  adapterNames.Add(s_SendclockAlignment);
               }
            }
         }
         return adapterNames;
      }

      /// <summary>
      /// Unlike GetAllPropertyAdapterNames, this adds all six names unconditionally, whether or not
      /// the interface supports them.
      /// </summary>
      public override IList<string> GetAllPropertyAdapterNamesForPriority()
      {
         var adapterNames = base.GetAllPropertyAdapterNames();
         adapterNames.Add(s_Sendclock);
         adapterNames.Add(s_CalcBandwidthCyclicIoData);
         adapterNames.Add(s_MaxBandwidthCyclicIoData);
         adapterNames.Add(s_DeviceReplacementWithoutMmc);
         adapterNames.Add(s_PermitOverwriting);
         adapterNames.Add(s_SendclockAlignment);
         return adapterNames;
      }

      /// <summary>
      /// Names not in the switch, or factories returning null, are handed to the base factory.
      /// </summary>
      public override IPropertyAdapter GetPropertyAdapter(string name)
      {
         IPropertyAdapter propertyAdapter = null;

         switch (name)
         {
            case s_Sendclock:
               propertyAdapter = CreateSendclockPropertyAdapter(name);
               break;
            case s_DeviceReplacementWithoutMmc:
               propertyAdapter = CreateDeviceReplacementPropertyAdapter(name);
               break;
            case s_PermitOverwriting:
               propertyAdapter = PermitOverwritingPropertyAdapter(name);
               break;
            case s_CalcBandwidthCyclicIoData:
               propertyAdapter = CreateCalcBandwidthPropertyAdapter(name);
               break;
            case s_MaxBandwidthCyclicIoData:
               propertyAdapter = CreateMaxBandwidthPropertyAdapter(name);
               break;
            case s_SendclockAlignment:
               propertyAdapter = CreateSendclockAlignmentPropertyAdapter(name);
               break;
         }

         if (propertyAdapter == null)
         {
            propertyAdapter = base.GetPropertyAdapter(name);
         }
         return propertyAdapter;
      }

      /// <summary>
      /// Writable int adapter; the value read and written is an interface number, not a position
      /// number.
      /// </summary>
      private IPropertyAdapter CreateSendclockAlignmentPropertyAdapter(string requestedAdapterName)
      {
         return CreatePropertyAdapter(this, CurrentObject, requestedAdapterName, typeof(int),
                                      GetHandlerSendClockAlignmentMode, SetHandlerSendClockAlignmentMode,
                                      false, s_SendclockAlignmentPriorityNumber, false, null, null,
                                      true);
      }

      /// <summary>
      /// The sync-mode attribute holds a position number. This getter finds the element at that
      /// position under the CPU and returns its interface number, using 0 as the default for both
      /// reads.
      /// </summary>
      private object GetHandlerSendClockAlignmentMode(PropertyAdapterBase adapter)
      {
         int pnSyncMode = CurrentObject.AttributeAccess.GetAnyAttribute<int>(DbAttributes.PnIrtSendClockSynchronizationMode, new AttributeAccessCode(), 0);
         return NavigationUtilities.GetElementByPositionNumber(NavigationUtilities.GetCpu(CurrentObject), pnSyncMode)
                                   .AttributeAccess.GetAnyAttribute<int>(DbAttributes.PnInterfaceNumber, new AttributeAccessCode(), 0);
      }

      /// <summary>
      /// Input that is not an int is ignored without error. An interface number with no matching
      /// interface, or whose interface lacks alignment support, throws a user exception carrying
      /// the number.
      /// </summary>
      private void SetHandlerSendClockAlignmentMode(PropertyAdapterBase adapter, object inputValue)
      {
         if (inputValue is int interfaceNumber)
         {
            if (!IsInterfaceNumberInputValueForAlignmentValid(interfaceNumber, out IConfigBase selectedInterface))
            {
               throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidSourceOfSendClock",
                                                     Convert.ToString(interfaceNumber));
            }

            if (selectedInterface != null)
            {
               // The sync-mode attribute stores the selected interface's position number, which
               // the getter and GetSourceOfSendclockInterface later resolve.
               int posNumber = AttributeUtilities.GetPositionNumber(selectedInterface);
               LogTelemetryForSendClockAlignment(posNumber, selectedInterface);
               CurrentObject.AttributeAccess.SetAnyAttribute(DbAttributes.PnIrtSendClockSynchronizationMode, posNumber);
               // When another interface is chosen as source, its factor (default 0) is applied
               // here through SetSendClock so both interfaces use the same send clock. Choosing
               // this interface itself leaves the factor unchanged.
               if (selectedInterface != CurrentObject)
               {
                  int scf = (int)selectedInterface.AttributeAccess.GetAnyAttribute<long>(DbAttributes.PnIoSendClockFactor, new AttributeAccessCode(), 0L);
                  SetSendClock(scf);
               }
            }
         }
      }

      /// <summary>
      /// Logs the device data and a heading describing the new source. The local heading is used
      /// when the new position equals this interface's own position; otherwise the heading names
      /// the selected interface by its node number.
      /// </summary>
      private void LogTelemetryForSendClockAlignment(int positionNumberNewValue, IConfigBase selectedInterface)
      {
         int positionNumberCurrent = AttributeUtilities.GetPositionNumber(CurrentObject);
         SendClockAlignmentEventSource.Logger.GetDeviceLoggingData(CurrentObject.CoreObject, out string deviceTypeIdent, out string deviceSoftwareVersionInfo, out string deviceProductArticleNumber);

         MultiLanguageString sourceSyncChange;
         if (positionNumberNewValue == positionNumberCurrent)
         {
            sourceSyncChange = new MultiLanguageString("Heading_LocalSendClock", typeof(PNFunctions));
         }
         else
         {
            sourceSyncChange = new MultiLanguageString("Heading_IoCommunicationSendClockOfPNInterfaceX", typeof(PNFunctions), GetNodeNumber(selectedInterface));
         }
         SendClockAlignmentEventSource.Logger.SendClockAlignmentChanged(deviceTypeIdent, deviceSoftwareVersionInfo,
                                                                        deviceProductArticleNumber, CurrentObject.CoreObject.Id.ToString(),
                                                                        sourceSyncChange.ToString());
      }

      /// <summary>
      /// Drops the first character of the UI node name when it has more than one, e.g. "X2" becomes
      /// "2". Empty or single-character names are returned unchanged.
      /// </summary>
      private string GetNodeNumber(IConfigBase pnInterface)
      {
         string nodeNumber = pnInterface.AttributeAccess.GetAnyAttribute<string>(DbAttributes.NodeNameUI, new AttributeAccessCode(), string.Empty);
         if (nodeNumber.Length > 1)
         {
            return nodeNumber.Substring(1);
         }

         return nodeNumber;
      }
      /// <summary>
      /// Returns false when no interface under the CPU has this number. Otherwise the result is the
      /// selected interface's own alignment support, not this interface's.
      /// </summary>
      private bool IsInterfaceNumberInputValueForAlignmentValid(int interfaceNumber, out IConfigBase selectedInterface)
      {
         selectedInterface = GetInterfaceByInterfaceNumber(interfaceNumber);
         if (selectedInterface == null)
         {
            return false;
         }

         using (var wrapper = new PnIOIFCentralBLWrapper(selectedInterface))
         {
            return wrapper.IsSendClockAlignmentSupported();
         }
      }

      /// <summary>
      /// Scans the CPU's interface submodules and returns the first whose number matches. Each read
      /// uses attrAccessCode.GetNew() and is checked with IsOkay, so interfaces whose number cannot
      /// be read are skipped; the result is null when nothing matches.
      /// </summary>
      private IConfigBase GetInterfaceByInterfaceNumber(int interfaceNumber)
      {
         var attrAccessCode = new AttributeAccessCode();
         foreach (IConfigBase pnInterface in NavigationUtilities.GetInterfaceSubmodules(NavigationUtilities.GetCpu(CurrentObject)))
         {
            int interfaceNumberAttr = pnInterface.AttributeAccess.GetAnyAttribute(DbAttributes.PnInterfaceNumber, attrAccessCode.GetNew(), 0);

            if (attrAccessCode.IsOkay)
            {
               if (interfaceNumberAttr == interfaceNumber)
               {
                  return pnInterface;
               }
            }
         }

         return null;
      }

      /// <summary>
      /// The sync mode defaults to this interface's own position, so a missing attribute makes this
      /// interface its own source. Any other position is looked up under the parent core object and
      /// may yield null.
      /// </summary>
      private ICoreObject GetSourceOfSendclockInterface()
      {
         int positionNumber = CurrentObject.AttributeAccess.GetAnyAttribute<int>(DbAttributes.PositionNumber, new AttributeAccessCode(), 0);
         int pnSyncMode = CurrentObject.AttributeAccess.GetAnyAttribute(DbAttributes.PnIrtSendClockSynchronizationMode, new AttributeAccessCode(), positionNumber);
         if (positionNumber == pnSyncMode)
         {
            return CurrentObject.CoreObject;
         }

         ICoreObject cpu = CurrentObject.CoreObject.GetParent();
         return NavigationUtilities.GetElementByPositionNumber(cpu, pnSyncMode);
      }


      /// <summary>
      /// Whether the adapter is read-only is decided once, when it is created, from the
      /// controller's sync role at that moment.
      /// </summary>
      private IPropertyAdapter CreateSendclockPropertyAdapter(string requestedAdapterName)
      {
         return CreatePropertyAdapter(this, CurrentObject, requestedAdapterName, typeof(long),
                                      GetHandlerSendclock,
                                      SetHandlerSendclock,
                                      IsSendClockReadOnly(), s_SendclockPriorityNumber, false, null, null,
                                      true);
      }

      /// <summary>
      /// A transient factor takes precedence. -1 means there is none, and the stored attribute is
      /// used instead. If that is also missing, the result is -1 × 31250 = -31250.
      /// </summary>
      private object GetHandlerSendclock(PropertyAdapterBase info)
      {
         long scf = AttributeUtilities.GetTransientPnSendClockFactor(CurrentObject, 0);
         if(scf == -1)
         {
            scf = CurrentObject.AttributeAccess.GetAnyAttribute<long>(DbAttributes.PnIoSendClockFactor, new AttributeAccessCode(), -1L);
         }
         return scf * s_BaseClock;
      }

      /// <summary>
      /// For example, 250000 converts to factor 8 and is applied; 100000 matches no factor, yields
      /// 0 and throws the user exception with the given value.
      /// </summary>
      private void SetHandlerSendclock(PropertyAdapterBase info, object value)
      {
         int sendClockFactor = GetSendClockFactorFromSendClockInMillisec(value);

         if (sendClockFactor == 0 || !ValidateSendClockFactor(sendClockFactor))
         {
            throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_SendclockCannotBeSet", Convert.ToString(value));
         }

         SetSendClock(sendClockFactor);
      }
      /// <summary>
      /// Interfaces without alignment support accept any factor the conversion found; only
      /// supporting interfaces get the checks in ValidateSendClockForAlignment.
      /// </summary>
      private bool ValidateSendClockFactor(int sendClockFactor)
      {
         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            if (wrapper.IsSendClockAlignmentSupported())
            {
               return ValidateSendClockForAlignment(sendClockFactor);
            }
         }

         return true;
      }
      /// <summary>
      /// The factor must be in the supported list. When the interface is its own source, or no
      /// source is found, that is enough. Otherwise the factor must divide the source factor evenly
      /// by an allowed divisor, e.g. source 16 accepts 4 but rejects 3.
      /// </summary>
      private bool ValidateSendClockForAlignment(int sendClockFactor)
      {
         List<long> supportedSendClockFactors = Common.Utility.GetSupportedSendClockFactors(CurrentObject);
         if (!supportedSendClockFactors.Contains(sendClockFactor))
         {
            return false;
         }

         ICoreObject source = GetSourceOfSendclockInterface();
         if (source == null || source == CurrentObject.CoreObject)
         {
            return true;
         }

         //IO Controller can only align its SCF
         //with the source of send clock
         long sourceScf = source.GetConfigObject().AttributeAccess.GetAnyAttribute<long>(DbAttributes.PnIoSendClockFactor, new AttributeAccessCode(), 0L);

         if (GetPossibleSendClockFactorsForAlignment(sourceScf).Contains(sendClockFactor))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Searches factors 1 to HighestScf for one whose multiple of 31250 equals the value exactly,
      /// and returns 0 if none does. Convert.ToInt64 throws for input that cannot be converted to a
      /// number.
      /// </summary>
      private int GetSendClockFactorFromSendClockInMillisec(object value)
      {
         long timeInMicroSeconds = Convert.ToInt64(value);
         int highestScf = HighestScf;
         int sendClockFactor = 0;
         for (int scf = s_SmallestScf; scf <= highestScf; scf++)
         {
            if (timeInMicroSeconds == ((long)scf) * s_BaseClock)
            {
               sendClockFactor = scf;
               break;
            }
         }

         return sendClockFactor;
      }

      /// <summary>
      /// With a sync master controller and an existing sync domain, the change goes through the
      /// domain's AcfSyncDomain. Otherwise it is written for the IO system. Afterwards the domain's
      /// address container counters are increased and, when the ACF exists, its sequence is run
      /// with the DbAttributeChanged source.
      /// </summary>
      private void SetSendClock(int sendClockFactor)
      {
         IConfigObject ioController =  NavigationUtilities.GetIOControllerIOSystemCarrier(CurrentObject);
         IAcfSyncDomain syncAcfOfInterface = null;
         IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(CurrentObject);
         if (syncDomain != null)
         {
            syncAcfOfInterface = syncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
         }

         if (IsSyncMaster(ioController) && syncDomain != null)
         {
            syncAcfOfInterface?.ChangeSendClockFactor(sendClockFactor);
         }
         else
         {
            Common.Utility.SetSendClockIosystem(CurrentObject, sendClockFactor);
         }
         AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(syncDomain);
         syncAcfOfInterface?.ExecuteCytatoAndSlcSequence(String.Empty, (byte)AcfSyncDomain.CytatoDeterminedSources.DbAttributeChanged);
      }

      /// <summary>
      /// Keeps only divisors that divide the leading factor evenly and returns the quotients, e.g.
      /// 32 gives 32, 16, 8, 4, 2, 1 and 12 gives 12, 6, 3.
      /// </summary>
      private IEnumerable<long> GetPossibleSendClockFactorsForAlignment(long leadingSendClockFactor)
      {
          return m_AlignedScfDivisors.Where(divisor => leadingSendClockFactor % divisor == 0)
                                       .Select(divisor => leadingSendClockFactor / divisor);
      }

      /// <summary>
      /// Writable only when a controller is found and it is either not synchronized or a master;
      /// without a controller the send clock is read-only.
      /// </summary>
      private bool IsSendClockReadOnly()
      {
         IConfigObject ioController = NavigationUtilities.GetIOControllerIOSystemCarrier(CurrentObject);
         if (ioController != null)
         {
            if (IsNotSynchronized(ioController) || IsSyncMaster(ioController))
            {
               return false;
            }
         }
         return true;  //read-only
      }

      private bool IsNotSynchronized(IConfigObject ioController)
      {
         return PnAttributeUtility.GetAdjustedSyncRole(ioController) == AttributeValues.PnIrtSyncRole.NotSynchronized;
      }

      private bool IsSyncMaster(IConfigObject ioController)
      {
         // Both Master and RedundantMaster count as sync master, for writability as well as for
         // routing in SetSendClock.
         return PnAttributeUtility.GetAdjustedSyncRole(ioController) == AttributeValues.PnIrtSyncRole.Master ||
                PnAttributeUtility.GetAdjustedSyncRole(ioController) == AttributeValues.PnIrtSyncRole.RedundantMaster;
      }

      /// <summary>
      /// No setter and the read-only flag set, so this adapter only reports a value.
      /// </summary>
      private IPropertyAdapter CreateCalcBandwidthPropertyAdapter(string requestedAdapterName)
      {
         return CreatePropertyAdapter(this, CurrentObject, requestedAdapterName, typeof(int),
                                      GetHandlerCalcBandwidth, null,
                                      true, s_CalcBandwidthPriorityNumber, false, null, null,
                                      true);
      }

      private object GetHandlerCalcBandwidth(PropertyAdapterBase info)
      {
         int calcBandWidth = 0;
         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            // The wrapper's value is multiplied by Utility.OneMio and truncated to int by the
            // cast.
            calcBandWidth = (int)(wrapper.GetCalcBandwidthForCyclicioData() *Utility.OneMio);
         }
         return calcBandWidth;
      }

      private IPropertyAdapter CreateMaxBandwidthPropertyAdapter(string requestedAdapterName)
      {
         // Read-only in the same way as the calculated bandwidth adapter.
         return CreatePropertyAdapter(this, CurrentObject, requestedAdapterName, typeof(int),
                                      GetHandlerMaxBandwidth, null,
                                      true, s_MaxBandwidthCyclicPriorityNumber, false, null, null,
                                      true);
      }

      private object GetHandlerMaxBandwidth(PropertyAdapterBase info)
      {
         int maxBandWidth = 0;
         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            // Scaled and truncated the same way as the calculated bandwidth.
            maxBandWidth = (int)(wrapper.GetMaxBandwidthForCyclicIoData() * Utility.OneMio);
         }
         return maxBandWidth;
      }

      private IPropertyAdapter CreateDeviceReplacementPropertyAdapter(string requestedAdapterName)
      {
         // Writable bool adapter; the getter returns the wrapper's current device exchange flag.
         return CreatePropertyAdapter(this, CurrentObject, requestedAdapterName, typeof(bool),
                                      GetHandlerDeviceReplacement, SetHandlerDeviceReplacement,
                                      false, s_DeviceReplacementPriorityNumber, false, null, null,
                                      true);
      }

      private object GetHandlerDeviceReplacement(PropertyAdapterBase info)
      {
         bool isDeviceReplacementEnabled = false;
         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            isDeviceReplacementEnabled = wrapper.GetDeviceExchange();
         }
         return isDeviceReplacementEnabled;
      }

      private void SetHandlerDeviceReplacement(PropertyAdapterBase info, object value)
      {
         // Any non-zero value is passed through as is. Zero turns device exchange off and also
         // clears overwrite permission, since overwriting is only offered while device exchange is
         // on.
         uint toSetValue = Convert.ToUInt32(value);

         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            wrapper.SetDeviceExchange(toSetValue);

            if (toSetValue == 0u)
            {
               wrapper.SetPnAllowOverwriteNoIActive(false);
            }
         }
      }

      private IPropertyAdapter PermitOverwritingPropertyAdapter(string requestedAdapterName)
      {
         // Writable bool adapter, listed by GetAllPropertyAdapterNames only while device exchange
         // is enabled.
         return CreatePropertyAdapter(this, CurrentObject, requestedAdapterName, typeof(bool),
                                      GetHandlerPermitOverwriting, SetHandlerPermitOverwriting,
                                      false, s_OverwriteDeviceNamesPriorityNumber, false, null, null,
                                      true);
      }

      private object GetHandlerPermitOverwriting(PropertyAdapterBase info)
      {
         bool isPermitOverwritingEnabled = false;
         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            isPermitOverwritingEnabled = wrapper.GetPnAllowOverwriteNoIActive();
         }
         return isPermitOverwritingEnabled;
      }

      private void SetHandlerPermitOverwriting(PropertyAdapterBase info, object value)
      {
         using (var wrapper = new PnIOIFCentralBLWrapper(CurrentObject))
         {
            // Convert.ToBoolean accepts bools, numbers (non-zero is true) and "True"/"False"
            // strings; other input throws.
            wrapper.SetPnAllowOverwriteNoIActive(Convert.ToBoolean(value));
         }
      }
   }
}
