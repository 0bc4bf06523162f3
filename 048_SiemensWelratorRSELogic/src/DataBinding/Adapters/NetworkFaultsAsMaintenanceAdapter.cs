using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.RSE.Interfaces;
using System.IO.Ports;
using Siemens.Welrator.Lang.PLInterface;
using System.ComponentModel.Design.Serialization;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.MachineCode;
using Siemens.Welrator.Lang.Model.KnowHow;
using Siemens.Welrator.Lang.Model.Communication;
using Siemens.Automation.UserProjectManagement;
using Siemens.Welrator.HwConfiguration.Basics.Services.Rse;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.Utilities;
using Siemens.Welrator.Lang.Tools;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.Settings;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Property Adapter for NetworkFaultsAsMaintenance. Connects the GUI with SettingsProxy/RseSettings.
    /// </summary>
    public class NetworkFaultsAsMaintenanceAdapter : SettingsPropertyAdapterBase
    {
        #region Constants

        /// <summary>
        /// This serviceKey is used to load the HwcnChangeObserver addin via the DLC manager of the working context.
        /// </summary>
        internal const string HwcnChangeObserver = "Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver.HwcnChangeObserver";

        #endregion

        #region Fields

        private IRSECoreObject m_PlcCoreObject;

        /// <summary>
        /// Stores the HwcnChangeObserver Addin (see note above).
        /// </summary>
        private IHwcnChangeObserver m_HwcnChangeObserver;

        private IWorkingContext m_WorkingContext;
        #endregion

        #region c'tor

        /// <summary>
        /// Constructor for NetworkFaultsAsMaintenanceAdapter
        /// </summary>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">The RSE service provider which is used to construct the message data.</param>
        internal NetworkFaultsAsMaintenanceAdapter(IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            // The working context is fetched before the observer so that
            // SetSysDiagAlarmLastModifiedTime and the partner-CPU mirroring have it; if no
            // RseBusinessLogic service is registered it stays null and the timestamp step is
            // skipped.
            m_WorkingContext = GetWorkingContext(serviceProvider);

            // Null when the settings proxy or its CPU settings object is missing;
            // SetSysDiagAlarmLastModifiedTime retries the lookup later.
            m_PlcCoreObject = GetPlcCoreObject(SettingsProxy);
            // Loaded through the DLC manager of the working context; null when no working context
            // is available, in which case SetDirty is skipped.
            m_HwcnChangeObserver = GetHwcnChangeObserver(serviceProvider);
        }

        /// <summary>
        /// Gets the PLC core object via the settings proxy.
        /// </summary>
        /// <param name="settingsProxy">The settings proxy.</param>
        /// <returns>The PLC object.</returns>
        private static IRSECoreObject GetPlcCoreObject(IRseSettingsProxy settingsProxy)
        {
            // Both stay null unless the proxy and its CPU settings object exist, so callers must
            // handle a null result.
            IRSECoreObject settings = null;
            IRSECoreObject plc = null;

            // verify contract
            if(settingsProxy != null)
            {
                // get RseCpuSettingsCoreObject from SettingsProxy
                settings = (IRSECoreObject)settingsProxy.RseCpuSettingsCoreObject;
            }

            // if exists, get PLC core object as parent
            if (settings != null)
            {
                // The PLC is the parent of the CPU settings object, so the hardware object rather
                // than the settings object is returned.
                plc = settings.GetParent();
            }

            return plc;
        }

        /// <summary>
        /// Gets the HwcnChangeObserver service.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The HwcnChangeObserver service.</returns>
        private IHwcnChangeObserver GetHwcnChangeObserver(IServiceProvider serviceProvider)
        {
            // This addin is necessary to set the object to dirty (see note above).
            IHwcnChangeObserver localHwcnChangeObserver = null;

            // The working context is looked up again here rather than reusing the field, so this
            // method does not depend on constructor order.
            IWorkingContext workingContext = GetWorkingContext(serviceProvider);
            if(workingContext != null)
            {
                // The cast throws if the loaded addin does not implement IHwcnChangeObserver.
                localHwcnChangeObserver = (IHwcnChangeObserver)workingContext.DlcManager.Load(HwcnChangeObserver);
            }

            return localHwcnChangeObserver;
        }

        private static IWorkingContext GetWorkingContext(IServiceProvider serviceProvider)
        {
            IWorkingContext localWorkingContext = null;

            // The "as" cast yields null when the registered service is a different
            // IRseBusinessLogic implementation, which leaves the working context null.
            RseBusinessLogic rseBusinessLogicService = null;
            if(serviceProvider != null)
            {
                // get RseBusinessLogic service
                rseBusinessLogicService = serviceProvider.GetService(typeof(IRseBusinessLogic)) as RseBusinessLogic;
            }

            // if exists, query for Working Context
            if (rseBusinessLogicService != null)
            {
                localWorkingContext = rseBusinessLogicService.WorkingContext;
            }

            return localWorkingContext;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Name of the property.
        /// </summary>
        public override string PropertyName
        {
            get
            {
                return "NetworkFaultsAsMaintenance";
            }
        }

        /// <summary>
        /// Type of the property.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return typeof(bool);
            }
        }

        /// <summary>
        /// Enables/Disables RSE when CPU offline and when it is not a reference project.
        /// </summary>
        public override bool Enable
        {
            get
            {
                // is reference project GSD, GSDML -> return false
                if (SettingsProxy.IsReferenceProject)
                {
                    // Reference projects are never editable, regardless of the online state.
                    return false;
                }

                // Editing is only allowed while the CPU is offline.
                return SettingsProxy.IsCpuOffline;
            }
        }               
        #endregion

        #region Public methods
        /// <summary>
        ///  Called from the base class, is responsible for actually setting the value in the CpuSetting 
        /// object
        /// </summary>
        /// <param name="value">The value that shall be set</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Set into SettingsProxy
            if (SettingsProxy.NetworkFaultsAsMaintenance != (bool)value)
            {
                // The equality check above means writes, events, timestamp and dirty marking
                // happen only on a real change; setting the same value again does nothing.
                SettingsProxy.NetworkFaultsAsMaintenance = (bool)value;
                // Listeners are notified before the hardware object is touched, so they see the
                // new proxy value.
                OnValueChanged();

                // Must be called on HW-object not within RSE settings
                SetSysDiagAlarmLastModifiedTime();

                // Without SetDirty the hardware object would not be marked changed by this edit.
                if (m_HwcnChangeObserver != null)
                {
                    m_HwcnChangeObserver.SetDirty();
                }


                // This runs unconditionally; the partner update is skipped if the PLC object could
                // not be resolved.
                MirrorAttributeOnPartnerCpuInCaseOfHRSystem((bool)value);
            }
        }

                /// <summary>
        /// Sets the SysDiagAlarmLastModified attribute whenever this property value is changed,
        /// regardless of its prior or future value. 
        /// <para>This is mandatory because the underlying algorithm in the PGPC expects the SysDiagAlarmLastModified
        /// whenever this attribute was touched, even if it is colliding with the current actual attribute value.</para>
        /// </summary>
        private void SetSysDiagAlarmLastModifiedTime()
        {
            // Must be called on HW-object not within RSE settings
            if(m_WorkingContext != null)
            {
                // Lazy retry covers the case where the settings proxy had no CPU settings object
                // when the constructor ran.
                if(m_PlcCoreObject == null)
                {
                    m_PlcCoreObject = GetPlcCoreObject(SettingsProxy);
                }
                // Still skipped silently if the PLC object cannot be resolved.
                m_PlcCoreObject?.SetSysDiagAlarmLastModifiedTime(m_WorkingContext);
            }
        }

        /// <summary>
        /// Called from the base class, is responsible for ToolkitAlarmStore.PropertyValue
        /// </summary>
        /// <returns>The value from the CpuSetting object</returns>
        protected override object InternPropertyValue()
        {
            return SettingsProxy.NetworkFaultsAsMaintenance;
        }

        /// <summary>
        /// TypeConverter from class <see cref="BoolConverter"/>
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                return new RSEBooleanConverter();
            }
        }

        /// <summary>
        /// Overrides <see cref="GetUndoDescription"/>
        /// Returns the description of an command, is done on every value change
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // Resource lookup uses the file name of the RseBusinessLogic assembly plus the base
            // name of the general resources.
            return new MultiLanguageString("UndoDesciption_NetworkFaultsAsMaintenance", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                            __res.General.ResourceManager.BaseName);
        }

        /// <summary>
        /// Validate the given value and set the error description into errorInfo.
        /// </summary>
        /// <param name="inputValue">The value that shall be validated</param>
        /// <param name="errorInfo">Contains the errorstates and description if an error occured</param>
        public override bool ValidateValue(object inputValue, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // Any input is accepted; the bool cast in SetValueWithoutCommand throws if a non-bool
            // reaches it.
            return true;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Registers the events to update the state of the current property and to react on online state changes.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.NetworkFaultsAsMaintenanceChanged);

            // Registration and removal must stay paired; the new delegate in UnregisterEvents
            // matches this one because it targets the same method and instance.
            OnlineService.OnlineStateChanged += new EventHandler<OnlineStateChangedEventArgs>(OnOnlineStateChanged);
        }

        /// <summary>
        /// Deregister the events that have been part of the setup
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.NetworkFaultsAsMaintenanceChanged);
            OnlineService.OnlineStateChanged -= new EventHandler<OnlineStateChangedEventArgs>(OnOnlineStateChanged);
        }

        /// <summary>
        /// Callback that indicates that online state has changed 
        /// </summary> 
        ///<remarks> The visualization is refreshed when an online connection to the CPU has been opened
        /// or when the online state has changed.
        /// </remarks>

        private void OnOnlineStateChanged(object sender, OnlineStateChangedEventArgs args)
        {          
              // Only a transition to online of this adapter's own CPU refreshes the view; other
              // targets going online are ignored.
              if ((args.StateTransition == OnlineStateTransition.TransitionedToOnline) && args.OnlineTarget != null)
                        {
                            
                            // Assumes the service provider is an IRseInstanceData; any other
                            // provider makes this cast throw.
                            ICoreObject plcCoreObject = (ICoreObject)((IRseInstanceData)ServiceProvider).CpuCoreObject.TheObject;
                            // createIfNotExist means the online counterpart is created if missing,
                            // so the comparison below has an object to match.
                            ICoreObject onlinePlcCoreobject = OnlineService.GetOnlineObject(plcCoreObject, createIfNotExist: true);
                            if (onlinePlcCoreobject != null)
                            {
                                if (args.OnlineTarget == onlinePlcCoreobject)
                                {
                                    // Re-checked because the target may have left the online state
                                    // by the time the event is handled.
                                    if (OnlineService.GetOnlineState(args.OnlineTarget) == Siemens.Automation.DomainModel.TargetOnlineState.Online)
                                    {
                                        OnVisualitationChangedHandler(this);
                                    }
                                }
                            }
                        }
            else if ((args.StateTransition == OnlineStateTransition.OnlineChanged) )
            {
                // Any other online change also refreshes, so Enable is re-read when the CPU goes
                // offline again.
                OnVisualitationChangedHandler(this);
            }

        }

        /// <summary>
        /// For a redundant (HR) system the partner CPU gets the same value and timestamp so both
        /// CPUs stay consistent.
        /// </summary>
        private void MirrorAttributeOnPartnerCpuInCaseOfHRSystem(bool newAttributeValue)
        {

            IServiceProvider localServiceProvider = ServiceProvider;
            m_PlcCoreObject?.SetSysDiagAlarmLastModifiedTimeOnPartnerCpu(localServiceProvider, m_WorkingContext, newAttributeValue);
        }

        #endregion
    }
}
