using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;
using MessageResult = Siemens.Automation.CommonServices.IMessageCell;
using UserReaction = Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Property Adapter for EnableRse. Connects the GUI with SettingsProxy/RseSettings.
    /// </summary>
    public class EnableRseAdapter : SettingsPropertyAdapterBase
    {
        #region c'tor
        /// <summary>
        /// Constructor for EnableRse Adapter
        /// </summary>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">The RSE service provider which is used to construct the message data.</param>
        internal EnableRseAdapter(IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            // no op
        }
        #endregion c'tor      

        #region Public properties

        /// <summary>
        /// Name of the property.
        /// </summary>
        public override string PropertyName
        {
            get
            {
                return "EnableRse";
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
        /// Called from the base class, is responsible for actually setting the value in the CpuSetting 
        /// object
        /// </summary>
        /// <param name="value">The value that shall be set</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Set into SettingsProxy
            SettingsProxy.EnableRse = (bool)value;
        }

        /// <summary>
        /// Called from the base class, is responsible for ToolkitAlarmStore.PropertyValue
        /// </summary>
        /// <returns>The value from the CpuSetting object</returns>
        protected override object InternPropertyValue()
        {
            return SettingsProxy.EnableRse;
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
            return new MultiLanguageString("UndoDesciption_EnableRse", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                            __res.General.ResourceManager.BaseName);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Validate the given value and set the error description into errorInfo.
        /// Disabling RSE has to be confirmed by the user.
        /// </summary>
        /// <param name="inputValue">The value that shall be validated</param>
        /// <param name="errorInfo">Contains the errorstates and description if an error occured</param>
        public override bool ValidateValue(object inputValue, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // Input the converter cannot handle is rejected before any confirmation is asked.
            if (this.ValidateInputTypeIsConvertable(inputValue, this.TypeConverter, errorInfo))
            {
                // Converted through the type converter, so a string such as the displayed text of
                // the value is accepted as well as a bool.
                bool isDisabled = !((bool)this.TypeConverter.ConvertFrom(inputValue));
                if (isDisabled)
                {
                    var serviceProvider = this.ServiceProvider;
                    // Assumes the feedback service is registered; a missing service causes a null
                    // reference here.
                    var feedbackService = (IFeedbackService)serviceProvider.GetService(typeof(IFeedbackService));
                    IFeedbackContext feedbackContext = feedbackService.DefaultContext;
                    // Only disabling asks the user; enabling is accepted without a prompt.
                    MessageResult messageResult = feedbackContext.Log("RSE", "MsgDisableRse", DisplayStrategy.Both);
                    if (messageResult.ConfirmationResult == UserReaction.No)
                    {
                        // Raised on refusal so the control reloads the unchanged stored value
                        // instead of keeping the user's input.
                        this.OnValueChanged();
                        return false;
                    }
                }

                // Reached when enabling, or when disabling was not refused.
                return true;
            }
            // Non-convertible input.
            return false;
        }
        #endregion

        #region registrations

        /// <summary>
        /// Registers the events to update the state of the current property "Enable".
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.EnableRseChanged);
               // Must stay paired with the removal in UnregisterEvents.
               OnlineService.OnlineStateChanged += new EventHandler<OnlineStateChangedEventArgs>(OnOnlineStateChanged);
        }

        /// <summary>
        /// Deregisters the events that have been part of the RSE setup.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.EnableRseChanged);
            OnlineService.OnlineStateChanged -= new EventHandler<OnlineStateChangedEventArgs>(OnOnlineStateChanged);
        }

        /// <summary>
        /// Callback that indicates that online state has changed 
        /// </summary>

        private void OnOnlineStateChanged(object sender, OnlineStateChangedEventArgs args)
        {
            // Unlike the handler in NetworkFaultsAsMaintenanceAdapter, a null argument is ignored
            // here.
            if (args == null)
            {
                return;
            }
            
            if ((args.StateTransition == OnlineStateTransition.TransitionedToOnline) && args.OnlineTarget != null)
            {
                 // Assumes the service provider is an IRseInstanceData; any other provider makes
                 // this cast throw.
                 ICoreObject plcCoreObject = (ICoreObject)((IRseInstanceData)ServiceProvider).CpuCoreObject.TheObject;
                 // createIfNotExist means the online counterpart is created if missing, so the
                 // comparison below has an object to match.
                 ICoreObject onlinePlcCoreobject = OnlineService.GetOnlineObject(plcCoreObject, createIfNotExist: true);
                 if (onlinePlcCoreobject != null)
                 {
                      if (args.OnlineTarget == onlinePlcCoreobject)
                      {
                          if (OnlineService.GetOnlineState(args.OnlineTarget) == Siemens.Automation.DomainModel.TargetOnlineState.Online)
                          {
                              // Only this CPU reaching the Online state triggers the call; other
                              // targets are ignored.
                              this.EnableAllAdaptersAfterGoingOffline();
                          }
                      }
                 }
            }
            else if (args.StateTransition == OnlineStateTransition.OnlineChanged)
            {
                // Other online changes only refresh, so Enable is re-read.
                OnVisualitationChangedHandler(this);
            }

        }
        #endregion
    }
}
