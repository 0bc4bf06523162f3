/*
 * Tracks the update time, watchdog factor and watchdog time of one IO connector for a GUI, reads
 * and writes them as attributes of that connector, and passes business-logic events on to GUI
 * callbacks. The constructor reads only the update-time mode. UpdateIoCycleVariables then rebuilds
 * update time, watchdog factor and watchdog time from the connector's attributes and frame data.
 * Setters such as SetAdjustableUpdateTime, SetFactorDepUpdateTime and SetWatchdogFactor write
 * attributes back and raise SLC counters in the sync domain supplied by the parent wrapper.
 * Attribute and link handlers are registered once, on demand, and each handler refreshes local
 * state before invoking the GUI delegates. Controller submodule and controller name come from
 * value caches that the master-system link handlers invalidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Abstraction.History;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid.Internal;
using Siemens.Automation.Utilities;
using Siemens.Welrator.AddressProvider;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Performance.HarmonicCall;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Common.Functionalities.Intf.ContextHandling;
using Siemens.Welrator.HwConfiguration.Common.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR;
using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.LowLevel;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Roles;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
   /// <summary>
   /// Implements the public and internal connector wrapper interfaces plus the cycle-time
   /// interface; the cycle-time validations and UpdatePersistentSlcVariables are reached through
   /// explicit members at the end that forward to private, internal or protected methods.
   /// </summary>
   public class PnIOIFDecentralIoConnectorBlWrapper
      : IPnIOIFDecentralIOConnectorBLWrapperInternal, IPnIOIFDecentralIOConnectorBLWrapper, IPnIOIFDecentralCycleTimesBLWrapper, IDisposable
   {
      /// <summary>
      /// Upper bound for watchdog factor times update time in SecondLevelValidationWatchdogFactor;
      /// e.g. update time 4.0 with factor 500 gives 2000, above the limit, so a message is
      /// returned.
      /// </summary>
      private const int c_MaxAllowedWatchdogTime = 1920; // 1.92s in Ms

      /// <summary>
      /// The connector whose attributes and link events this wrapper reads, writes and observes;
      /// assigned only in the constructor, where null is rejected.
      /// </summary>
      private IConfigBase m_IoConnector;
      /// <summary>
      /// Parent interface wrapper: supplies the interface submodule and sync domain, runs the
      /// Cytato/SLC sequence, raises OnCytatoAndSlcSequenceExecuted and is told about master-system
      /// link changes.
      /// </summary>
      private readonly PnIOIFDecentralBLWrapperPoc m_InterfaceBLWrapper;

      /// <summary>
      /// Local copy of the PnUpdateTimeMode attribute; reread in the constructor,
      /// UpdateIoCycleVariables and OnPnUpdateTimeModeChanged, and changed directly by the
      /// UpdateTimeMode setter and SetFactorDepUpdateTime.
      /// </summary>
      private PnUpdateTimeMode m_UpdateTimeMode;
      /// <summary>
      /// Current update time, mostly derived by dividing a stored attribute by 32, e.g. a
      /// user-adjusted value of 64 gives 2.0; it stays 0 until first computed, and
      /// OnPnUpdateTimeModeChanged and UpdateIoCycleVariables treat 0 as not yet initialized.
      /// </summary>
      private float m_UpdateTime;
      /// <summary>
      /// Written only by GetUpdateTime, as the first non-cyclic frame's send clock factor divided
      /// by 32.
      /// </summary>
      private float m_SendClock;
      /// <summary>
      /// Watchdog factor times either m_UpdateTime or, in the two multiple-reduction-rate modes,
      /// the submodule-granular minimum update time divided by 32.
      /// </summary>
      private float m_WatchdogTime;   // WD Time
      /// <summary>
      /// Read from PnIoWatchdogFactor in UpdateIoCycleVariables; SetWatchdogFactor writes only the
      /// attribute, so this field catches up through OnWatchdogFactorChanged.
      /// </summary>
      private long m_WatchdogFactor;
      /// <summary>
      /// Chained callbacks from RegisterEventHandlers; UpdateIoCycleVariables invokes them with a
      /// message key and its arguments when an automatic update time changes.
      /// </summary>
      private Action<string, object[]> m_CreateMessage;

      /// <summary>
      /// GUI delegates chained by RegisterIrtEventhandlers and RegisterEventHandlers; each
      /// business-logic handler below updates this wrapper's state first and then invokes the
      /// matching delegate.
      /// </summary>
      private ConfigObjectEventHandler m_GUIOnWatchdogFactorChanged;
      private ConfigObjectEventHandler m_GUIOnPnUpdateTimeModeChanged;
      private ConfigObjectEventHandler m_GUIOnIrtSyncRoleChanged;
      private ConfigObjectEventHandler m_GUIOnReductionRatioChanged;
      private ConfigObjectEventHandler m_GUIConnectionAddedHandlers;
      private ConfigObjectEventHandler m_GUIConnectionDeletedHandlers;

      /// <summary>
      /// Subscribers of OnIsConnectedChanged, invoked with this wrapper as sender after a
      /// master-system link is created or deleted.
      /// </summary>
      private EventHandler m_ConnectionChangedHandlers;
      /// <summary>
      /// Subscribers of OnControllerNameChanged; the change between null and non-null decides
      /// whether the target name subscription is held.
      /// </summary>
      private EventHandler m_ControllerNameChangedHandlers;
      /// <summary>
      /// Subscribers of OnCytatoAndSlcSequenceExecuted; while it is non-null this wrapper is itself
      /// subscribed to the parent's event of the same name.
      /// </summary>
      private EventHandler<CytatoExecutedEventArgs> m_OnCytatoAndSlcSequenceExecuted;

      /// <summary>
      /// Set at the end of Dispose(bool); afterwards RegisterBLEventHandlers returns at once and
      /// repeated Dispose calls do nothing.
      /// </summary>
      private bool m_IsDisposed;
      /// <summary>
      /// Set by RegisterBLEventHandlers before it subscribes, so attribute and link handlers are
      /// added once; UnregisterBLEventHandlers checks it before removing them.
      /// </summary>
      private bool m_IsBlEventsRegistered;

      /// <summary>
      /// Controller name and submodule are computed by CalcControllerName and
      /// CalcControllerSubmodule; caching starts off, the registration methods switch it on and the
      /// link handlers invalidate both.
      /// </summary>
      private ValueCache<string> m_ControllerName;
      private ValueCache<IConfigBase> m_ControllerSubmodule;
      /// <summary>
      /// Holds the unsubscribe action for the name-changed handler on the current controller
      /// target, so the handler can be removed after a link change or on dispose.
      /// </summary>
      private SubscriptionHolder m_TargetNameSubscription;

      /// <summary>
      /// Both arguments are required. No events are registered here; that waits for the first
      /// subscriber or an explicit registration call.
      /// </summary>
      internal PnIOIFDecentralIoConnectorBlWrapper(PnIOIFDecentralBLWrapperPoc parent, IConfigBase ioConnector)
      {
         if (parent == null)
         {
            throw new ArgumentNullException("parent");
         }

         if (ioConnector == null)
         {
            throw new ArgumentNullException("ioConnector");
         }

         m_IoConnector = ioConnector;
         m_InterfaceBLWrapper = parent;

         // If the attribute can't be read, the mode falls back to AutomaticallyAdjustedSettings.
         m_UpdateTimeMode = (PnUpdateTimeMode)m_IoConnector.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, new AttributeAccessCode(), (byte)PnUpdateTimeMode.AutomaticallyAdjustedSettings);

         // Both caches are created with caching switched off; RegisterBLEventHandlers and
         // RegisterControllerNameChangedEvents switch it on later.
         m_ControllerSubmodule = new ValueCache<IConfigBase>(CalcControllerSubmodule, false);
         m_ControllerName = new ValueCache<string>(CalcControllerName, false);
      }

      /// <summary>
      /// Gets the <see cref="IConfigBase"/> of the controller which is connected to the <see cref="m_IoConnector"/>,
      /// but only if it has an entry in the attribute AssignedIODevice.<para/>
      /// 
      /// This method is used in <seealso cref="EnableValueCaches"/> and should only be performed withe <see cref="#HasCpu"/> == true.
      /// </summary>
      /// <returns>The <see cref="IConfigBase"/> of the controller or null, if the above conditions are not fulfilled.</returns>
      private IConfigBase CalcControllerSubmodule()
      {
         IConfigBase controllerSubmodule = m_IoConnector.GetControllerOfDevice();
         return controllerSubmodule;
      }

      /// <summary>
      /// Gets the name of the target of the IO controller connector assigned to <see cref="m_IoConnector"/>.<para/>
      /// 
      /// This method is used in <seealso cref="EnableValueCaches"/>.
      /// </summary>
      /// <returns>
      /// If successful, the name of the target,
      /// otherwise an empty string, because the <see cref="m_IoConnector"/> doesn't have a controller associated.
      /// </returns>
      private string CalcControllerName()
      {
         ICoreObject controllerTarget = GetTarget();
         if (controllerTarget == null)
         {
            return string.Empty;
         }

         return controllerTarget.GetName();
      }

      /// <summary>
      /// Gets the IO controller connector of the <see cref="m_IoConnector"/> and returns its target.
      /// If the connector isn't connected, <c>null</c> is returned.
      /// </summary>
      /// <returns>The target or <c>null</c>.</returns>
      private ICoreObject GetTarget()
      {
         ICoreObject ioControllerConnector = m_IoConnector.CoreObject.GetIOControllerConnectorFromIODeviceConnector();
         // The null-conditional turns a device connector without a controller connector into a
         // null target without throwing.
         ICoreObject target = ioControllerConnector?.GetLinkedObject(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Target);
         return target;
      }

      private void EnableValueCaches(bool enable)
      {
         // Switches both caches together; Dispose calls this with false so no cached value
         // survives disposal.
         m_ControllerSubmodule.CachingEnabled = enable;
         m_ControllerName.CachingEnabled = enable;
      }

      #region Accesors to BusinessLogic
      IPnIOIFDecentralBLWrapper IPnIOIFDecentralIOConnectorBLWrapper.ParentBl
      {
         get
         {
            return m_InterfaceBLWrapper;
         }
      }

      public IConfigBase ControllerSubmodule
      {
         get
         {
            // Read through the value cache; null when no controller is connected, which
            // IsConnected and the validations check for.
            return m_ControllerSubmodule.Value;
         }
      }

      public string ControllerName
      {
         get
         {
            return m_ControllerName.Value;
         }
      }

      /// <summary>
      /// Gets a value indicating whether the device is connected or not.
      /// </summary>
      public bool IsConnected
      {
         get
         {
            return ControllerSubmodule != null;
         }
      }

      public event EventHandler OnIsConnectedChanged
      {
         add
         {
            // Adding a handler also ensures the attribute and link handlers are registered,
            // because only OnConnectionCreated and OnConnectionDeleted raise this event; removing
            // a handler leaves them registered.
            m_ConnectionChangedHandlers += value;
            EnsureBlEventsRegistered();
         }

         remove
         {
            m_ConnectionChangedHandlers -= value;
         }
      }

      public event EventHandler OnControllerNameChanged
      {
         add
         {
            // The target name subscription is created only on the change from no handlers to one
            // and torn down on the change from one handler to none; comparing null before and
            // after the change detects both cases.
            bool eventWasNull = m_ControllerNameChangedHandlers == null;

            m_ControllerNameChangedHandlers += value;

            if (m_ControllerNameChangedHandlers != null && eventWasNull)
            {
               RegisterControllerNameChangedEvents();
            }
         }

         remove
         {
            bool eventWasNull = m_ControllerNameChangedHandlers == null;

            m_ControllerNameChangedHandlers -= value;

            if (m_ControllerNameChangedHandlers == null && !eventWasNull)
            {
               UnregisterControllerNameChangedEvents();
            }
         }
      }

      public PnUpdateTimeMode UpdateTimeMode
      {
         get
         {
            return m_UpdateTimeMode;
         }

         set
         {
            // The attribute is written before the field; when the business-logic handlers are
            // registered, OnPnUpdateTimeModeChanged also observes this attribute and rereads the
            // mode from it.
            m_IoConnector.AttributeAccess.SetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, Convert.ToByte(value));
            m_UpdateTimeMode = value;

            // Switching to automatic resets the stored reduction ratio to 1 and the user-adjusted
            // time to 32, which the divide-by-32 conversions elsewhere read back as 32 / 32 = 1.0.
            if (PnUpdateTimeMode.AutomaticallyAdjustedSettings == value)
            {
               m_IoConnector.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, 1);
               m_IoConnector.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, 32);
            }
         }
      }

      public float UpdateTime
      {
         get
         {
            return m_UpdateTime;
         }
      }

      public float WatchdogTime
      {
         get
         {
            return m_WatchdogTime;
         }
      }

      public long WatchdogFactor
      {
         get
         {
            return m_WatchdogFactor;
         }
      }

      public IConfigBase IOConnector
      {
         get
         {
            return m_IoConnector;
         }
      }

      public string AutomaticUpdateTime
      {
         get
         {
            // to let the user see what that cycle time is
            return (UpdateTimeMode == PnUpdateTimeMode.AutomaticallyAdjustedSettings) ? AttributeUtilities.GetUpdateTimeFormatted(Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.GetUpdateTimeOfIODevice(m_IoConnector, true)) : string.Empty;
         }
      }

      /// <summary>
      /// Both of these come from the parent and may be null; SetAdjustableUpdateTime returns early
      /// on either, and the other setters check SyncDomain before raising SLC counters.
      /// </summary>
      private IConfigBase InterfaceSubmodule
      {
         get
         {
            return m_InterfaceBLWrapper.InterfaceSubmodule;
         }
      }

      private IConfigBase SyncDomain
      {
         get
         {
            return m_InterfaceBLWrapper.SyncDomain;
         }
      }
      public event EventHandler<CytatoExecutedEventArgs> OnCytatoAndSlcSequenceExecuted
      {
         add
         {
            // Forwarding from the parent's event is hooked on the change from no handlers to one
            // and unhooked on the change back to none; Dispose also unhooks it if handlers remain.
            bool eventWasNull = m_OnCytatoAndSlcSequenceExecuted == null;

            m_OnCytatoAndSlcSequenceExecuted += value;

            // add eventhandler for CytatoAndSlc event
            if (eventWasNull && m_OnCytatoAndSlcSequenceExecuted != null)
            {
               m_InterfaceBLWrapper.OnCytatoAndSlcSequenceExecuted += RefreshGUIAfterCytatoAndSlcSequence;
            }
         }

         remove
         {
            bool eventWasNull = m_OnCytatoAndSlcSequenceExecuted == null;

            m_OnCytatoAndSlcSequenceExecuted -= value;

            if (!eventWasNull && m_OnCytatoAndSlcSequenceExecuted == null)
            {
               m_InterfaceBLWrapper.OnCytatoAndSlcSequenceExecuted -= RefreshGUIAfterCytatoAndSlcSequence;
            }
         }
      }
      #endregion

      #region Common methods needed by GUI for pnInterface and ioController
      public void RegisterIrtEventhandlers(ConfigObjectEventHandler eHOnReductionRatioChanged, ConfigObjectEventHandler eHOnWatchdogFactorChanged, ConfigObjectEventHandler eHOnPnUpdateTimeModeChanged, ConfigObjectEventHandler eHOnIrtSyncRoleChanged)
      {
         // RegisterBLEventHandlers has its own guard, so calling it here after an earlier
         // registration changes nothing. The watchdog and update-time-mode delegates added here
         // are cleared only by Dispose.
         RegisterBLEventHandlers();
         m_GUIOnWatchdogFactorChanged += eHOnWatchdogFactorChanged;
         m_GUIOnPnUpdateTimeModeChanged += eHOnPnUpdateTimeModeChanged;
         m_GUIOnIrtSyncRoleChanged += eHOnIrtSyncRoleChanged;
         m_GUIOnReductionRatioChanged += eHOnReductionRatioChanged;
      }

      public void RegisterEventHandlers(ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved, Action<string, object[]> createMessage)
      {
         // The message callback is chained, so each registered callback receives every message
         // UpdateIoCycleVariables sends.
         EnsureBlEventsRegistered();

         m_GUIConnectionAddedHandlers += eHOnIoSystemAdded;
         m_GUIConnectionDeletedHandlers += eHOnIoSystemRemoved;
         m_CreateMessage += createMessage;
      }

      public void UnregisterEventHandlers(ConfigObjectEventHandler eHOnReductionRatioChanged, ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved, ConfigObjectEventHandler eHOnIrtSyncRoleChanged)
      {
         // Removes only the four delegates passed in; the message callback and the other GUI
         // delegates stay until Dispose.
         m_GUIOnIrtSyncRoleChanged -= eHOnIrtSyncRoleChanged;
         m_GUIOnReductionRatioChanged -= eHOnReductionRatioChanged;
         m_GUIConnectionAddedHandlers -= eHOnIoSystemAdded;
         m_GUIConnectionDeletedHandlers -= eHOnIoSystemRemoved;
      }

      /// <summary>
      /// Leaves m_UpdateTime untouched in automatic mode, in both multiple-reduction-rate modes,
      /// and in the update-time variant when there is no non-cyclic frame.
      /// </summary>
      public void InitUpdateTimeInNotAutomaticCase()
      {
         if (m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentReductionRate)
         {
            long userAdjTimeInUsec = m_IoConnector.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, new AttributeAccessCode(), 0);
            // The stored user-adjusted value is divided by 32, e.g. 128 gives 4.0; an unreadable
            // attribute gives 0.
            m_UpdateTime = userAdjTimeInUsec * 1.0f / 32;
         }
         else if (m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeReductionRate && TryGetFirstNonSyncPnFrame(out var iPnFrameData))
         {
            float constSendClockFactor = Convert.ToSingle(iPnFrameData.SendClockFactor);

            // Reduction ratio times send clock factor over 32, e.g. ratio 4 with factor 32 gives 4
            // × 32 / 32 = 4.0.
            m_UpdateTime = iPnFrameData.DeviceLocalReductionRatio * constSendClockFactor * 1.0f / 32;
         }
      }

      /// <summary>
      /// Each entry uses the formatted time as both name and value. As a side effect, m_UpdateTime
      /// may be reread when it is not among the supported times.
      /// </summary>
      public List<NamedValue> GetUpdateTimes()
      {
         List<NamedValue> retValue = new List<NamedValue>();

         List<float> updateTimes = CheckConsistencyUtility.GetSupportedUpdateTimes(IOConnector);
         foreach (var updateTime in updateTimes)
         {
            string updateTimeInMs = AttributeUtilities.GetUpdateTimeFormatted(updateTime);
            retValue.Add(new NamedValue(updateTimeInMs, updateTimeInMs));
         }

         // The comparison is exact, so a current value that differs from a supported time only by
         // float rounding counts as missing.
         if (updateTimes.Count > 0 && !updateTimes.Contains(this.m_UpdateTime))
         {
            if (IOConnector != null)
            {
               var tempCode = new AttributeAccessCode();
               byte updateTimeMode = IOConnector.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, tempCode, (byte)0);

               // Only raw mode values 1 and 3 reread the user-adjusted time, e.g. 96 gives 96 / 32
               // = 3.0; other modes keep m_UpdateTime as it was.
               if (updateTimeMode == 1 || updateTimeMode == 3)
               {
                  long userAdjustedUpdTimeInMs = IOConnector.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, tempCode.GetNew(), 0);

                  this.m_UpdateTime = userAdjustedUpdTimeInMs * 1.0f / 32;
               }
            }
            else
            {
               this.m_UpdateTime = updateTimes[0];
            }
         }

         return retValue;
      }

      /// <summary>
      /// Sets the passed <paramref name="value"/> to the CycleTime and the WatchdogTime
      /// </summary>
      /// <param name="value">The value to be set as Update time</param>
      public void SetAdjustableUpdateTime(float value)
      {
         // Without an interface submodule or sync domain nothing is stored, not even m_UpdateTime.
         if (InterfaceSubmodule == null || SyncDomain == null)
         {
            return;
         }

         // The field must be set first, because UpdateUserAdjustedValues derives the stored
         // reduction ratio and user-adjusted time from it.
         m_UpdateTime = value;

         this.UpdateUserAdjustedValues();

         // Marks address containers in the sync domain as modified with the IO controller as
         // guilty part; both object ids are passed as hash codes.
         AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager,
                                                                                                              SyncDomain.CoreObject.Id.GetHashCode(), InterfaceSubmodule.CoreObject.Id.GetHashCode(), GuiltyPart.IOController, DirtyActionType.ModifyingMasterObject);

         // Same two-way split as in UpdateIoCycleVariables; in the single-rate modes, e.g. factor
         // 3 and update time 2.0 give a watchdog time of 6.0.
         if (this.m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentMultipleReductionRates || this.m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeMultipleReductionRates)
         {
            // If switching to modular update time, the watch dog time must be recalculated.
            this.m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * SubmoduleGranularGUI.GetSubmoduleGranularMinimumUpdateTime(m_IoConnector, this.InterfaceSubmodule) * (1.0f / 32);
         }
         else
         {
            // to calculate watch dog time
            this.m_WatchdogTime = Convert.ToSingle(this.m_WatchdogFactor) * this.m_UpdateTime;
         }
      }

      /// <summary>
      /// Checks the condition that 
      /// the update time which is entered by the user should be an integral multiple of the send clock
      /// </summary>
      /// <param name="inputValue">update time entered by the user</param>
      private UpdateTimeError SecondLevelValidationUpdateTime(float inputValue)
      {
         // The checks run in order and the first failure is returned: no assigned device
         // connector, a first frame with no possible reduction ratios, mode-specific rules, and
         // finally matching one of the possible update times.
         IConfigObject ioDevice = NavigationUtilities.GetAssignedIODeviceConnector(new ICoreObject[] { m_IoConnector.CoreObject });

         if (ioDevice == null)
         {
            return UpdateTimeError.ValidationErrorNoUpdateTime;
         }

         var pnFrameDataEnumerable = ioDevice.GetPnFrameDataListOfIODevice(false);
         if (pnFrameDataEnumerable != null && pnFrameDataEnumerable.Count > 0 && pnFrameDataEnumerable[0].PossibleReductionRatios.Count == 0)
         {
            return UpdateTimeError.ValidationErrorNoUpdateTime;
         }

         // In automatic mode a zero input is rejected and any other value passes without looking
         // at the possible-times list.
         if (UpdateTimeMode == PnUpdateTimeMode.AutomaticallyAdjustedSettings)
         {
            if (string.IsNullOrEmpty(inputValue.ToString(System.Globalization.CultureInfo.CurrentCulture)) ||
                 inputValue == 0f
                )
            {
               return UpdateTimeError.ValidationErrorNoUpdateTime;
            }

            return UpdateTimeError.Empty;
         }

         // the controller could be not connected. Thus, this.ControllerSubmodule == null is a valid state.
         // Though, in this case, no WD-time validation is required.

         AttributeAccessCode code = new AttributeAccessCode();

         IConfigBase controllerSubmodule = this.ControllerSubmodule;
         if (controllerSubmodule != null)
         {
            // The controller's send clock factor over 32, e.g. 64 gives 2.0; an unreadable
            // attribute gives 0.
            float constSendClockFactor = (int)(controllerSubmodule.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, code, 0)) * 1.0f / 32;

            // When the first frame's reduction ratio is 0, re-entering the stored user-adjusted
            // time, or failing to read it, is reported as not applicable.
            if (pnFrameDataEnumerable != null && pnFrameDataEnumerable.Count > 0 && pnFrameDataEnumerable[0].DeviceLocalReductionRatio == 0)
            {
               var previousCycleTimeMs = IOConnector.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, code.GetNew(), 0) * 1.0f / 32;

               if (!code.IsOkay || previousCycleTimeMs == inputValue)
               {
                  return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
               }
            }

            
            // With isochronous mode active the input must equal the send clock within 0.001, e.g.
            // 2.0005 passes against 2.0 and 2.01 fails.
            if (IsIsoActive() && Math.Abs(inputValue - (constSendClockFactor)) > 0.001)
            {
               return UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock;
            }
         }

         var suppUpdateTimes = CheckConsistencyUtility.GetPossibleUpdateTimes(IOConnector);
         // Tolerance example: input 0.9995 matches a possible time of 1.0, while 1.002 matches
         // nothing and falls through to not applicable.
         foreach (var suppUpdTime in suppUpdateTimes)
         {
            // The MonitoringHander.fromGuiToEngineering has a rounding, this is why we have to round against multiple possible values (INDY00145081)
            if (Math.Abs(suppUpdTime - inputValue) < 0.001)
            {
               return UpdateTimeError.Empty;
            }
         }

         return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
      }

      /// <summary>
      /// PnIsochron alone decides when no shared-device service is available; otherwise the
      /// interface must also be assigned to the controller's CPU. ControllerSubmodule is
      /// dereferenced, so the caller must have checked that a controller is connected, as
      /// SecondLevelValidationUpdateTime does.
      /// </summary>
      private bool IsIsoActive()
      {
         // only a single Controller is supported at this moment
         // pnMrpRole won't be considered
         bool isocron = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsochron, new AttributeAccessCode(), false);

         var projectIntegratedSharedDeviceService = InterfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IProjectIntegratedSharedDeviceService>();

         if (projectIntegratedSharedDeviceService == null)
         {
            return isocron;
         }

         ICoreObject controllerSubmodule = ControllerSubmodule.CoreObject.GetCpu();
         return projectIntegratedSharedDeviceService.IsAssignedToPlc(InterfaceSubmodule.CoreObject, controllerSubmodule) && isocron;
      }

      /// <summary>
      /// With no connected controller every input passes. Otherwise the input must be at least the
      /// send clock and match a possible update time within 0.001; e.g. factor 64 gives 2.0, so
      /// input 1.0 is rejected before the list is checked.
      /// </summary>
      internal UpdateTimeError SecondLevelValidationModularUpdateTime(float inputValue)
      {
         IConfigBase controllerSubmodule = ControllerSubmodule;

         if (controllerSubmodule == null)
         {
            return UpdateTimeError.Empty;
         }

         AttributeAccessCode code = new AttributeAccessCode();
         float constSendClockFactor = (int)(controllerSubmodule.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, code, 0)) * 1.0f / 32;

         if (constSendClockFactor > inputValue)
         {
            return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
         }

         var suppUpdateTimes = CheckConsistencyUtility.GetPossibleUpdateTimes(IOConnector);
         foreach (var suppUpdTime in suppUpdateTimes)
         {
            //The MonitoringHander.fromGuiToEngineering has a rounding, this is why we have to round against multiple possible values(INDY00145081)
            if (Math.Abs(suppUpdTime - inputValue) < 0.001)
            {
               return UpdateTimeError.Empty;
            }
         }

         return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
      }

      /// <summary>
      /// Gets the list of WD Factor(s) calculated based on the CycleTime
      /// </summary>
      /// <returns>List of WD Factors in the format "WDFactor - CycleTime"</returns>
      public List<NamedValue> GetWatchDogFactors(float updateTime)
      {
         // Takes the interface submodule straight from the parent rather than through the
         // InterfaceSubmodule property; the two return the same object.
         return Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.GetWatchDogFactors(m_InterfaceBLWrapper.InterfaceSubmodule, IOConnector, updateTime);
      }

      public List<NamedValue> GetWatchDogFactors()
      {
         return GetWatchDogFactors(-1);
      }

      /// <summary>
      /// Sets the justification factor dependent cycle time
      /// </summary>
      /// <param name="value">flag inidcating whether the value should be applied or not</param>
      public void SetFactorDepUpdateTime(bool value)
      {
         if (value == true)
         {
            bool isotronic = false;
            if (m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentReductionRate)
            {
               m_UpdateTimeMode = PnUpdateTimeMode.ManualAdjustmentUpdateTimeReductionRate;
            }
            else if (PnUpdateTimeMode.ManualAdjustmentMultipleReductionRates == m_UpdateTimeMode)
            {
               m_UpdateTimeMode = PnUpdateTimeMode.ManualAdjustmentUpdateTimeMultipleReductionRates;
               isotronic = true; // change to isotronic will not change the hash code
            }

            m_IoConnector.AttributeAccess.SetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, Convert.ToByte(m_UpdateTimeMode));

            if (null != SyncDomain)
            {
               // Raised with AddressLayout as guilty part; SyncDomain is checked, but
               // InterfaceSubmodule is dereferenced without a check.
               AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager,
                                                                                                              SyncDomain.CoreObject.Id.GetHashCode(),
                                                                                                              InterfaceSubmodule.CoreObject.Id.GetHashCode(),
                                                                                                              GuiltyPart.AddressLayout,
                                                                                                              DirtyActionType.ModifyingMasterObject);
            }

            // The persisted reduction ratio and user-adjusted time are rewritten for every mode
            // except the multiple-rate one that was just switched, e.g. coming from
            // ManualAdjustmentMultipleReductionRates skips this.
            if (!isotronic)
            {
               // persistant variables are updated (one time)
               this.UpdatePersistentSlcVariables();
            }
         }
         else
         {
            if (m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeReductionRate)
            {
               m_UpdateTimeMode = PnUpdateTimeMode.ManualAdjustmentReductionRate;
            }
            else if (PnUpdateTimeMode.ManualAdjustmentUpdateTimeMultipleReductionRates == m_UpdateTimeMode)
            {
               m_UpdateTimeMode = PnUpdateTimeMode.ManualAdjustmentMultipleReductionRates;
            }

            m_IoConnector.AttributeAccess.SetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, Convert.ToByte(m_UpdateTimeMode));
         }
      }

      /// <summary>
      /// Sets the watch dog factor
      /// </summary>
      public void SetWatchdogFactor(long value)
      {
         // Only the attribute is written; m_WatchdogFactor and m_WatchdogTime follow once
         // OnWatchdogFactorChanged runs UpdateIoCycleVariables, which requires the business-logic
         // handlers to be registered.
         m_IoConnector.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoWatchdogFactor, value);

         if (null != SyncDomain)
         {
            AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager,
                                                                                                           SyncDomain.CoreObject.Id.GetHashCode(),
                                                                                                           InterfaceSubmodule.CoreObject.Id.GetHashCode(),
                                                                                                           GuiltyPart.WatchdogFactor,
                                                                                                           DirtyActionType.ModifyingMasterObject);
         }
      }

      /// <summary>
      /// Validates WatchdogFactor(WDF) * UpdateTime(UT) &lt;= c_MaxAllowedWatchdogTime (1920)
      /// WDF is entered by user and can be -1.
      /// </summary>
      public string SecondLevelValidationWatchdogFactor(object inputValue)
      {
         if (inputValue == null)
         {
            // long.Parse on the string form means a non-integer input throws FormatException
            // instead of producing a message.
            throw new ArgumentNullException("inputValue");
         }

         // The container of the interface submodule supplies the device name used in the limit
         // message.
         var deviceInterfaceSubmodule = this.InterfaceSubmodule.LinkAccess.GetLinkedObject(DeviceItemData.Container);

         // Convert.ToInt64 rounds the float to the nearest whole number, with halves going to the
         // even neighbour: 2.4 gives 2, 2.5 gives 2 and 3.5 gives 4. The limit check below
         // multiplies the exact update time, not this rounded value.
         float updateTime = this.GetUpdateTime();
         long updateTimeInMS = Convert.ToInt64(updateTime);
         long enteredWatchdogFactor = long.Parse(inputValue.ToString());

         // The limit uses the frame-derived time from GetUpdateTime, not m_UpdateTime. Example:
         // 2.0 × 960 = 1920 passes and 2.0 × 961 = 1922 fails; with no non-cyclic frame the time
         // is 0 and any factor passes.
         if ((updateTime * enteredWatchdogFactor) > c_MaxAllowedWatchdogTime)
         {
            return string.Format(PNFunctions.Msg_MAX_WATCHDOGTIME, deviceInterfaceSubmodule.GetName(), c_MaxAllowedWatchdogTime);
         }

         var controllerSubmodule = this.ControllerSubmodule;

         if (controllerSubmodule != null)
         {
            // The controller's MRP role, 0 when unreadable, feeds a consistency role object; the
            // minimum watchdog factor is checked only when that role has a redundant-plus master.
            PnMrpRole mrpRole = (PnMrpRole)(int)controllerSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnMrpRole, new AttributeAccessCode(), 0u);
            IWatchdogFactorConsistencyRoleExtended role = new WatchdogFactorConsistencyRole(this.InterfaceSubmodule.CoreObject, this.InterfaceSubmodule.HwcnBasicsFacade, mrpRole, updateTimeInMS, enteredWatchdogFactor, null);

            if (role.HasRedundantPlusMaster)
            {
               IWatchdogFactorConsistencyServicePlus watchdogFactorConsistencyService = new WatchdogFactorConsistencyServiceRedundantPlusCase();

               if (!watchdogFactorConsistencyService.IsWatchdogFactorValid(role))
               {
                  // if we are in here then the MRP mode of the plc has been changed AFTER the RT-Redundancy-IoDevice was created
                  // e.g. the mrp mode was SystemRedundancyV1 and then MRP was enabled.
                  return string.Format(PNFunctions.Msg_InvalidWatchdogFactor_S2, role.MinimumWatchdogFactor, role.WatchdogFactor);
               }
            }
         }

         // An empty string means every check passed; failures are returned as formatted messages,
         // not exceptions.
         return string.Empty;
      }

      /// <summary>
      /// Returns true in two cases: the interface has PnPdevParametrizationDecentral 0 together
      /// with the Reserved_0 operating-mode bit, or it supports exactly one send clock factor for
      /// the connector's frame class.
      /// </summary>
      public bool IsFixedUpdateTimeModeDisabled()
      {
         AttributeAccessCode code = new AttributeAccessCode();
         uint pnPdevParameterization = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnPdevParametrizationDecentral, code, 0);
         PnIoFrameClass frameClass;

         // The IsOkay checks keep the default 0 from an unreadable attribute from being taken as a
         // real value, since 0 is exactly the value tested here.
         if (code.IsOkay && pnPdevParameterization == 0)
         {
            PnIoOperatingMode pnIoOperatingMode = (PnIoOperatingMode)InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoOperatingMode, code.GetNew(), 0);

            if (code.IsOkay && (pnIoOperatingMode & PnIoOperatingMode.Reserved_0) == PnIoOperatingMode.Reserved_0)
            {
               return true;
            }
         }

         frameClass = (PnIoFrameClass)IOConnector.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoFrameClass, code.GetNew(), 0);

         if (PnAttributeUtility.GetSupportedSendClockFactorList(this.InterfaceSubmodule, frameClass).Count == 1)
         {
            return true;
         }

         return false;
      }
      #endregion

      #region Implementation of IDisposable
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Unhooks the attribute and link handlers, switches the caches off, clears the GUI delegates
      /// and message callback, and releases the parent and target-name subscriptions; m_IsDisposed
      /// makes later calls return at once.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (m_IsDisposed)
         {
            return;
         }

         if (disposing)
         {
            UnregisterBLEventHandlers();
            EnableValueCaches(false);

            m_GUIOnPnUpdateTimeModeChanged = null;
            m_GUIOnWatchdogFactorChanged = null;
            m_GUIConnectionDeletedHandlers = null;
            m_GUIOnIrtSyncRoleChanged = null;
            m_GUIOnReductionRatioChanged = null;
            m_GUIConnectionAddedHandlers = null;
            m_CreateMessage = null;

            // remove eventhandler for CytatoAndSlc event
            if (m_OnCytatoAndSlcSequenceExecuted != null)
            {
               m_OnCytatoAndSlcSequenceExecuted = null;
               m_InterfaceBLWrapper.OnCytatoAndSlcSequenceExecuted -= RefreshGUIAfterCytatoAndSlcSequence;
            }

            m_TargetNameSubscription?.Unsubscribe();
            m_TargetNameSubscription = null;
         }

         m_IsDisposed = true;
      }
      #endregion Implementation of IDisposable

      #region Internals
      /// <summary>
      /// Recomputes in the order mode, update time, watchdog factor, watchdog time, because the
      /// watchdog time needs both the factor and the final update time.
      /// </summary>
      public virtual void UpdateIoCycleVariables()
      {
         m_UpdateTimeMode = (PnUpdateTimeMode)m_IoConnector.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, new AttributeAccessCode(), (byte)0);
         float previousUpdateTime = m_UpdateTime;

         // Starts from the device's update time. The two update-time-variant modes then override
         // it with the user-adjusted value over 32, and InitUpdateTimeInNotAutomaticCase may
         // override it again for the single-rate modes.
         m_UpdateTime = Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.GetUpdateTimeOfIODevice(m_IoConnector, true);

         if (m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeMultipleReductionRates ||
             m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeReductionRate)
         {
            m_UpdateTime = m_IoConnector.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, new AttributeAccessCode(), 0) * 1.0f / 32;
         }

         InitUpdateTimeInNotAutomaticCase();

         // A message is sent only in automatic mode and only when an earlier non-zero value
         // differs, so the first computation sends nothing; e.g. 1.0 to 2.0 sends
         // CC_INFO_UPDATE_TIME_MODIFIED with (1.0, 2.0).
         if (previousUpdateTime != 0f &&
             m_UpdateTimeMode == PnUpdateTimeMode.AutomaticallyAdjustedSettings &&
             previousUpdateTime != this.m_UpdateTime)
         {
            m_CreateMessage?.Invoke("CC_INFO_UPDATE_TIME_MODIFIED", new object[] { previousUpdateTime, this.m_UpdateTime });
         }

         m_WatchdogFactor = m_IoConnector.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoWatchdogFactor, new AttributeAccessCode(), 0);

         // Example for the multiple-rate modes: factor 3 and a granular minimum of 64 give 3 × 64
         // / 32 = 6.0.
         if (m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentMultipleReductionRates ||
            m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeMultipleReductionRates)
         {
            // for the modular cycle time, a different function for calculating the watch dog time is used.
            m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * SubmoduleGranularGUI.GetSubmoduleGranularMinimumUpdateTime(m_IoConnector, this.InterfaceSubmodule) * (1.0f / 32);
         }
         else
         {
            // to calculate watch dog time
            m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * m_UpdateTime;
         }
      }

      /// <summary>
      /// Send clock times reduction ratio of the first non-cyclic frame, e.g. factor 64 and ratio 2
      /// give 64 / 32 × 2 = 4.0, and the send clock is stored in m_SendClock. Without such a frame
      /// it returns 0 and leaves m_SendClock unchanged.
      /// </summary>
      private float GetUpdateTime()
      {
         if (TryGetFirstNonSyncPnFrame(out var pnFrame))
         {
            m_SendClock = pnFrame.SendClockFactor * (1.0f / 32);
            return Convert.ToSingle(m_SendClock * pnFrame.DeviceLocalReductionRatio);
         }

         return 0.0f;
      }

      /// <summary>
      /// Stores the raw product of send clock factor and reduction ratio, not divided by 32, e.g.
      /// 32 × 4 = 128.
      /// </summary>
      protected virtual void UpdatePersistentSlcVariables()
      {
         long deviceLocalReductionRatio = 0;
         long sendClockFactor = 0;
         if (TryGetFirstNonSyncPnFrame(out var pnFrame))
         {
            deviceLocalReductionRatio = pnFrame.DeviceLocalReductionRatio;
            sendClockFactor = pnFrame.SendClockFactor;
         }

         long updateTime = sendClockFactor * deviceLocalReductionRatio;

         // When there is no frame or either value is 0, the controller's send clock factor
         // (default 32) is stored with ratio 1; this path dereferences ControllerSubmodule, so it
         // expects a connected controller.
         if (updateTime == 0)
         {
            updateTime = ControllerSubmodule.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, new AttributeAccessCode(), 32);
            deviceLocalReductionRatio = 1;
         }

         m_IoConnector.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, deviceLocalReductionRatio);
         m_IoConnector.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, updateTime);
      }

      private void UpdateUserAdjustedValues()
      {
         //For the case where user changes the update time in the GUI, there will be no event "PnSetPnFrameDataList" triggered,
         //because this GUI parameter is not a structural attribute.

         float constSendClockFactor = 32;
         IPnFrameData pnFrame;

         if (TryGetFirstNonSyncPnFrame(out pnFrame))
         {
            constSendClockFactor = Convert.ToSingle(pnFrame.SendClockFactor);
         }

         // A zero factor from the frame falls back to 32, so the division below never divides by
         // zero.
         if (constSendClockFactor == 0)
         {
            constSendClockFactor = 32;
         }

         // Reduction ratio is update time over send clock, e.g. 4.0 with factor 64 gives 4.0 / 2.0
         // = 2; the stored user-adjusted value becomes 2 × 64 = 128, the same as 4.0 × 32.
         float devReducRatio = m_UpdateTime / (constSendClockFactor * (1.0f / 32));

         // A zero update time gives ratio 0, which is replaced by 1, so the stored ratio is never
         // 0 and the user-adjusted value equals the send clock factor.
         if (devReducRatio == 0)
         {
            devReducRatio = 1;
         }

         float sendClockFactorVAr = devReducRatio * constSendClockFactor;
         // Convert.ToInt64 rounds to the nearest integer with ties to even, so a ratio of 2.5 is
         // stored as 2 while the user-adjusted value keeps the unrounded product, e.g. 2.5 × 32 =
         // 80.
         long devReductionRatio = Convert.ToInt64(devReducRatio);
         long sendClockFactor = Convert.ToInt64(sendClockFactorVAr);

         m_IoConnector.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, devReductionRatio);
         m_IoConnector.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, sendClockFactor);
      }

      /// <summary>
      /// SyncDomain and InterfaceSubmodule are dereferenced at once, so this expects both to exist;
      /// SLC counters are raised before any value is recomputed.
      /// </summary>
      public virtual void UpdateUserAdjustedValuesDuringUndo()
      {
         AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager,
                                                                                                                          SyncDomain.CoreObject.Id.GetHashCode(),
                                                                                                                          InterfaceSubmodule.CoreObject.Id.GetHashCode(),
                                                                                                                          GuiltyPart.IOController,
                                                                                                                          DirtyActionType.ModifyingMasterObject);

         AttributeAccessCode code = new AttributeAccessCode();
         long deviceLocalReductionRatio = m_IoConnector.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, code, 0);

         float constSendClockFactorAddressOne = 32;

         // In the two multiple-rate modes only the watchdog time is recomputed, from the cached
         // factor. Otherwise the update time becomes the stored ratio times 32 over 32, which
         // equals the ratio (ratio 4 gives 4.0), and the watchdog time is recomputed from it.
         if (UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeMultipleReductionRates || UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentMultipleReductionRates)
         {
            this.m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * SubmoduleGranularGUI.GetSubmoduleGranularMinimumUpdateTime(m_IoConnector, this.InterfaceSubmodule) * (1.0f / 32);
         }
         else
         {
            m_UpdateTime = deviceLocalReductionRatio *
                           constSendClockFactorAddressOne * (1.0f / 32);

            this.m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * m_UpdateTime;
         }
      }

      /// <summary>
      /// Returns the first frame whose FrameType is not Cyclic. A null list or no such frame gives
      /// false with frameData null, which makes each caller fall back to its own defaults.
      /// </summary>
      private bool TryGetFirstNonSyncPnFrame(out IPnFrameData frameData)
      {
         frameData = null;

         IEnumerable<IPnFrameData> iopPnFrameDataListOfIODevice = m_IoConnector.GetPnFrameDataListOfIODevice(false);
         if (iopPnFrameDataListOfIODevice != null)
         {
            frameData = iopPnFrameDataListOfIODevice.FirstOrDefault(a => a.FrameType != FrameType.Cyclic);
         }

         return frameData != null;
      }

      /// <summary>
      /// Quick pre-check; RegisterBLEventHandlers repeats this guard and also refuses after
      /// disposal.
      /// </summary>
      private void EnsureBlEventsRegistered()
      {
         if (!m_IsBlEventsRegistered)
         {
            RegisterBLEventHandlers();
         }
      }

      public void RegisterBLEventHandlers()
      {
         if (m_IsDisposed)
         {
            return;
         }

         if (m_IsBlEventsRegistered)
         {
            return;
         }

         // The flag is set before subscribing, and the parent is asked to register its own events
         // first, so one call wires up both levels.
         m_IsBlEventsRegistered = true;
         m_InterfaceBLWrapper.EnsureBlEventsRegistered();

         m_IoConnector.Events.RegisterAttributeChanged(AttributeNames.PnIoWatchdogFactor, this.OnWatchdogFactorChanged);
         m_IoConnector.Events.RegisterAttributeChanged(AttributeNames.PnUpdateTimeMode, this.OnPnUpdateTimeModeChanged);
         m_IoConnector.Events.RegisterAttributeChanged(AttributeNames.PnIrtSyncRole, this.OnIrtSyncRoleChanged);
         m_IoConnector.Events.RegisterAttributeChanged(AttributeNames.PnIoDeviceLocalReductionRatio, this.OnReductionRatioChanged);
         // The link handlers react only to the head-module-to-master-system relation; other links
         // are ignored.
         m_IoConnector.LinkAccess.Events.LinkCreated += this.OnConnectionCreated;
         m_IoConnector.LinkAccess.Events.LinkDeleted += this.OnConnectionDeleted;

         // Only the submodule cache is switched on here; the name cache is switched on by
         // RegisterControllerNameChangedEvents.
         m_ControllerSubmodule.CachingEnabled = true;
      }

      /// <summary>
      /// The interface decides first. Only when it asks for a connector check does the controller
      /// matter: any non-zero PnIoSuppStartupModes counts as support, and no connected controller
      /// gives false.
      /// </summary>
      public bool IsFastStartUpEnabled()
      {
         bool needsConnectorCheck;
         var retVal = m_InterfaceBLWrapper.IsFastStartUpEnabledOnInterface(out needsConnectorCheck);

         if (!retVal)
         {
            // Fast Startup is not enabled for IO-device itself.
            // it mustn't be enabled for the connected IO-controller - so disappear the property and return
            return false;
         }

         if (!needsConnectorCheck)
         {
            return retVal;
         }

         retVal = false;

         var controller = this.ControllerSubmodule;
         if (controller != null)
         {
            AttributeAccessCode code = new AttributeAccessCode();
            var fssupport = controller.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoSuppStartupModes, code, 0);

            if (fssupport != 0)
            {
               retVal = true;
            }
         }

         return retVal;
      }

      /// <summary>
      /// Does nothing without subscribers. It drops any earlier target subscription first, so after
      /// a link change only the current target is observed; the name cache is switched on even when
      /// no target exists.
      /// </summary>
      private void RegisterControllerNameChangedEvents()
      {
         if (m_ControllerNameChangedHandlers == null)
         {
            return;
         }

         UnregisterControllerNameChangedEvents();

         IConfigBase target = GetTarget()?.GetConfigObject();
         if (target != null)
         {
            target.Events.RegisterAttributeChanged(AttributeNames.Name, OnTargetNameChanged);
            // The lambda captures this particular target, so unsubscribing later unhooks the
            // object that was subscribed even if the link now points elsewhere.
            m_TargetNameSubscription = SubscriptionHolder.Create(() => target.Events.UnregisterAttributeChanged(AttributeNames.Name, OnTargetNameChanged));
         }

         m_ControllerName.CachingEnabled = true;
      }

      private void UnregisterControllerNameChangedEvents()
      {
         if (m_TargetNameSubscription != null)
         {
            m_TargetNameSubscription.Unsubscribe();
            m_TargetNameSubscription = null;
         }

         // The name cache is switched off whenever the subscription is dropped, the counterpart of
         // the enable in RegisterControllerNameChangedEvents.
         m_ControllerName.CachingEnabled = false;
      }

      /// <summary>
      /// Runs for renames of the target and is also called directly by both link handlers after a
      /// connection change.
      /// </summary>
      private void OnTargetNameChanged(object sender, ConfigObjectEventArgs e)
      {
         m_ControllerNameChangedHandlers?.Invoke(this, EventArgs.Empty);
      }

      private void UnregisterBLEventHandlers()
      {
         // Without a prior registration there is nothing to remove; the removals mirror
         // RegisterBLEventHandlers one for one.
         if (!m_IsBlEventsRegistered)
         {
            return;
         }

         m_IoConnector.Events.UnregisterAttributeChanged(AttributeNames.PnIoWatchdogFactor, this.OnWatchdogFactorChanged);
         m_IoConnector.Events.UnregisterAttributeChanged(AttributeNames.PnUpdateTimeMode, this.OnPnUpdateTimeModeChanged);
         m_IoConnector.Events.UnregisterAttributeChanged(AttributeNames.PnIrtSyncRole, this.OnIrtSyncRoleChanged);
         m_IoConnector.Events.UnregisterAttributeChanged(AttributeNames.PnIoDeviceLocalReductionRatio, this.OnReductionRatioChanged);
         m_IoConnector.LinkAccess.Events.LinkCreated -= this.OnConnectionCreated;
         m_IoConnector.LinkAccess.Events.LinkDeleted -= this.OnConnectionDeleted;
      }

      private void OnReductionRatioChanged(object sender, ConfigObjectEventArgs e)
      {
         m_GUIOnReductionRatioChanged?.Invoke(sender, e);
      }

      private void OnIrtSyncRoleChanged(object sender, ConfigObjectEventArgs e)
      {
         // Events created during undo skip the recomputation but still reach the GUI delegate.
         if (!e.CreatedDuringUndo)
         {
            this.UpdateIoCycleVariables();
         }

         m_GUIOnIrtSyncRoleChanged?.Invoke(sender, e);
      }

      private void OnPnUpdateTimeModeChanged(object sender, ConfigObjectEventArgs eventArgs)
      {
         // A null argument ends the handler before any state changes, so the GUI is not notified.
         if (null == eventArgs)
         {
            return;
         }

         // Rereads the mode from the attribute, falling back to automatic, so the field always
         // follows the stored value whoever wrote it.
         m_UpdateTimeMode = (PnUpdateTimeMode)m_IoConnector.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, new AttributeAccessCode(), (byte)PnUpdateTimeMode.AutomaticallyAdjustedSettings);

         if (!eventArgs.CreatedDuringUndo)
         {
            // PnUpdateTimeMode has changed from Automatic to Manual adjustment so 
            // update the PnIoDeviceLocalReductionRatio and PnIoUserAdjustedUpdTime as well.
            if (m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentReductionRate ||
               m_UpdateTimeMode == PnUpdateTimeMode.ManualAdjustmentUpdateTimeReductionRate)
            {
               // If update time is not initialized, take GSD value else use AutomaticUpdateTime
               if (m_UpdateTime == 0)
               {
                  m_UpdateTime = Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.GetUpdateTimeOfIODevice(m_IoConnector, true);
               }

               // 1. To calculate SendClockFactor, DeviceLocalReductionRatio and m_updateTimeInms again
               // 2. To invoke callback for changing respective SLC counters
               SetAdjustableUpdateTime(Convert.ToSingle(m_UpdateTime));
            }
         }

         // For updateTimeMode 0 and 1 only 1 update time  is possible 
         // so set sendclock and device local reduction ratio accordingly
         m_InterfaceBLWrapper.ExecuteCytatoAndSlcSequence(true);

         m_GUIOnPnUpdateTimeModeChanged?.Invoke(sender, eventArgs);
      }

      private void OnWatchdogFactorChanged(object sender, ConfigObjectEventArgs eventArgs)
      {
         // Recomputes every cycle variable, so the watchdog time matches the new factor before the
         // GUI is notified.
         UpdateIoCycleVariables();

         m_GUIOnWatchdogFactorChanged?.Invoke(sender, eventArgs);
      }

      private void OnConnectionCreated(object sender, ConfigObjectEventArgs e)
      {
         // Order matters: the name subscription moves to the new target, both caches are
         // invalidated, the parent and GUI are notified, and finally the name subscribers get an
         // event so they read the new name.
         LinkCreatedEventArgs linkEventArgs = e as LinkCreatedEventArgs;
         if (null != linkEventArgs && linkEventArgs.Relation.Id == DeviceItemBaseData.HeadModuleToMastersystem)
         {
            RegisterControllerNameChangedEvents();
            m_ControllerName.Invalidate();
            m_ControllerSubmodule.Invalidate();

            m_InterfaceBLWrapper.NotifyMasterConnectionCreated(this);

            m_GUIConnectionAddedHandlers?.Invoke(sender, e);
            m_ConnectionChangedHandlers?.Invoke(this, EventArgs.Empty);

            OnTargetNameChanged(this, e);
         }
      }

      private void OnConnectionDeleted(object sender, ConfigObjectEventArgs e)
      {
         // Same order as OnConnectionCreated, except that the target name subscription is dropped
         // instead of moved.
         LinkDeletedEventArgs linkEventArgs = e as LinkDeletedEventArgs;
         if (null != linkEventArgs && linkEventArgs.Relation.Id == DeviceItemBaseData.HeadModuleToMastersystem)
         {
            UnregisterControllerNameChangedEvents();
            m_ControllerName.Invalidate();
            m_ControllerSubmodule.Invalidate();

            m_InterfaceBLWrapper.NotifyMastersystemConnectionDeleted(this);

            m_GUIConnectionDeletedHandlers?.Invoke(sender, e);
            m_ConnectionChangedHandlers?.Invoke(this, EventArgs.Empty);

            OnTargetNameChanged(this, e);
         }
      }

      private void RefreshGUIAfterCytatoAndSlcSequence(object sender, CytatoExecutedEventArgs args)
      {
         // Raises the parent's event again with this wrapper as sender and the same arguments.
         m_OnCytatoAndSlcSequenceExecuted?.Invoke(this, args);
      }
      #endregion IntfToOtherAssemblies

      #region ExplicitImplementations
      /// <summary>
      /// Goes through the protected virtual method, so overrides in derived classes also apply to
      /// interface callers.
      /// </summary>
      void IPnIOIFDecentralIOConnectorBLWrapper.UpdatePersistentSlcVariables()
      {
         this.UpdatePersistentSlcVariables();
      }

      /// <summary>
      /// Makes the private update-time validation reachable through the cycle-time interface.
      /// </summary>
      UpdateTimeError IPnIOIFDecentralCycleTimesBLWrapper.SecondLevelValidationUpdateTime(float inputValue)
      {
         return this.SecondLevelValidationUpdateTime(inputValue);
      }

      UpdateTimeError IPnIOIFDecentralCycleTimesBLWrapper.SecondLevelValidationModularUpdateTime(float inputValue)
      {
         return this.SecondLevelValidationModularUpdateTime(inputValue);
      }
      #endregion ExplicitImplementations
   }
}
