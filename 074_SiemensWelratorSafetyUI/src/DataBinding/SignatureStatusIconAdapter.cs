using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Resources;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.Safety.UI.Properties;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// This adapter shows the online status of the controller. If the controller is not able to communicate an
    /// appropriate status symbol is shown.
    /// </summary>
    internal class SignatureStatusIconAdapter : BaseAdapter
    {
        #region fields

        /// <summary>
        /// To access the controller object
        /// </summary>
        private readonly ICoreObject m_ControllerTarget;

        /// <summary>
        /// Gets the failsafe compare service.
        /// </summary>
        /// <value>
        /// The failsafe compare service.
        /// </value>
        private IFailsafeCompareService FailsafeCompareService
        {
            // The compare service is loaded on first use and then cached for the life of the
            // adapter.
            get { return m_FailsafeCompareService ?? (m_FailsafeCompareService = m_WorkingContext.DlcManager.Load(Dlcs.FailsafeCompareService, true) as IFailsafeCompareService); }
        }

        /// <summary>
        /// Gets the factory to create failsafe core objects.
        /// </summary>
        /// <value>
        /// The failsafe core object factory.
        /// </value>
        private IFailsafeCoreObjectFactory FailsafeObjectFactory
        {
            // Unlike the compare service, the factory is looked up again on every access.
            get { return m_WorkingContext.DlcManager.Load(Dlcs.FailsafeCoreObjectFactory) as IFailsafeCoreObjectFactory; }
        }

        /// <summary>
        /// Member variable holding the FailsafeCompareService.
        /// </summary>
        private IFailsafeCompareService m_FailsafeCompareService;

        /// <summary>
        /// To access FailsafeObjectFactory
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// To convert the underlying value into the grid text
        /// </summary>
        private TypeConverter m_TypeConverter;

        /// <summary>
        /// Describe the status of the controller
        /// </summary>
        private Dictionary<FailsafeGeneralLeafComparisonResult, MultiLanguageString> m_TooltipDictionary;

        #endregion

        #region construction & destruction

        /// <summary>
        /// Instantiates a new instance of the <see cref="SignatureStatusIconAdapter" /> class.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="failsafeOnlineService">To access the online service and events to react on status changes of the controller</param>
        /// <param name="signatureGridLogic">To react on changes of the consistency check</param>
        /// <param name="onlineEventProvider">Get OnlineEventProvider</param>
        public SignatureStatusIconAdapter(
          ICoreObject controllerTarget,
          IWorkingContext workingContext,
          IFailsafeOnlineService failsafeOnlineService,
          ISignatureGridLogic signatureGridLogic,
          Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
          : base(failsafeOnlineService, onlineEventProvider)
        {
            // Both references are checked before any event is registered, so a null argument
            // throws before any subscription is made.
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException("controllerTarget");
            m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");

            // Registration happens only after the fields are set, so an event raised right away
            // can already read the controller and the working context.
            RegisterOnlineDataChangedEvent();
            // Consistency changes from the signature logic also trigger a refresh of this cell,
            // not only online data changes.
            RegisterConsistencyChangedEvent(signatureGridLogic);

            // Tooltips are filled last; until then TryGetTooltipText finds nothing and returns
            // false.
            InitializeToolTips();
        }

        /// <summary>
        /// Initializes the tool tips.
        /// </summary>
        private void InitializeToolTips()
        {
            // Each comparison result maps to a resource key looked up through FailsafeGeneralLeaf.
            // A result missing from this map leaves the tooltip unchanged.
            m_TooltipDictionary = new Dictionary<FailsafeGeneralLeafComparisonResult, MultiLanguageString>
            {
                {FailsafeGeneralLeafComparisonResult.Equal, new MultiLanguageString("TooltipStatusEqual", typeof(FailsafeGeneralLeaf))},
                {FailsafeGeneralLeafComparisonResult.NotConsistent, new MultiLanguageString("TooltipStatusNotConsistent", typeof(FailsafeGeneralLeaf))},
                {FailsafeGeneralLeafComparisonResult.OfflineNoFailsafe, new MultiLanguageString("TooltipStatusOfflineNoFailsafe", typeof(FailsafeGeneralLeaf))},
                {FailsafeGeneralLeafComparisonResult.OnlineNoFailsafe, new MultiLanguageString("TooltipStatusOnlineNoFailsafe", typeof(FailsafeGeneralLeaf))},
                {FailsafeGeneralLeafComparisonResult.SignatureNotAvailable, new MultiLanguageString("TooltipStatusSignatureNotAvailable", typeof(FailsafeGeneralLeaf))},
                {FailsafeGeneralLeafComparisonResult.SignaturesDifferent, new MultiLanguageString("TooltipStatusSignaturesDifferent", typeof(FailsafeGeneralLeaf))},
                {FailsafeGeneralLeafComparisonResult.Unknown, new MultiLanguageString("TooltipStatusUnknown", typeof(FailsafeGeneralLeaf))},
            };
        }

        #endregion construction & destruction

        #region properties

        /// <summary>
        /// The unique name of the property. Required to provide plugin independent access to data.
        /// </summary>
        protected override string PropertyName
        {
            // This name is the key under which the adapter is found. Changing it breaks any lookup
            // by name.
            get { return "StatusIcon"; }
        }

        /// <summary>
        /// Gets the type of the target adapter.
        /// </summary>
        protected override Type PropertyType
        {
            get { return typeof(FailsafeGeneralLeafComparisonResult); }
        }

        /// <summary>
        /// Gets or sets the object wrapped by this adapter.
        /// </summary>
        protected override object PropertyValue
        {
            get
            {
                // The status is computed again on every read, by wrapping the controller as an
                // IFCpu and asking the compare service. It is never cached.
                var generalComparisonResult = FailsafeCompareService.GetGeneralComparisonResult((IFCpu)FailsafeObjectFactory.Create<IFCpu>(m_ControllerTarget));
                return generalComparisonResult;
            }

            set
            {
                // Any attempt to write the value throws.
                throw new ReadOnlyException("This adapter is a readonly adapter.");
            }
        }

        /// <summary>
        /// Gets a value indicating if the adapte is readonly.
        /// </summary>
        protected override bool ReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the type converter for converting the adapter type to the grid text
        /// </summary>
        protected override TypeConverter TypeConverter
        {
            // The converter is created once, on first use.
            get { return m_TypeConverter ?? (m_TypeConverter = new StatusComparisonResultConverter()); }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Gets the service for a given type.
        /// </summary>
        /// <param name="serviceType">The requested service type.</param>
        /// <returns>A service instance or null if not available.</returns>
        protected override object GetService(Type serviceType)
        {
            // The adapter serves itself for both interfaces, so the grid calls ValidateValue here
            // to get the tooltip.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// This supplementary method is used to validate new, entered values. Does nothing more than providing
        /// an appropriate ToolTipText after validating the new inputValue which should be of type FailsafeGeneralLeafComparisonResult
        /// </summary>
        /// <param name="inputValue">The new value to be validated.</param>
        /// <param name="errorInfo">An error description that is shown if the new value is not valid.</param>
        /// <returns>Does always return true.</returns>
        protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            MultiLanguageString tooltip;
            // The cast throws if inputValue is not a FailsafeGeneralLeafComparisonResult, for
            // example when it is null.
            if (TryGetTooltipText((FailsafeGeneralLeafComparisonResult)inputValue, out tooltip))
            {
                // ErrorState stays None, so the description is shown as a plain tooltip and not as
                // an error.
                errorInfo.ErrorState = ErrorState.None;
                errorInfo.ErrorDescription = tooltip.ToString();
            }

            // Validation never rejects a value; it exists only to set the tooltip.
            return true;
        }

        /// <summary>
        /// Tries to get the compare result enumeration to its tooltip description.
        /// </summary>
        /// <param name="compareResult">The compare result.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        /// <returns>True if compare result enumeration found in <see cref="m_TooltipDictionary"/>.</returns>
        private bool TryGetTooltipText(FailsafeGeneralLeafComparisonResult compareResult, out MultiLanguageString tooltipText)
        {
            // The null check covers calls made before InitializeToolTips has run.
            if ((m_TooltipDictionary != null) && m_TooltipDictionary.ContainsKey(compareResult))
            {
                tooltipText = m_TooltipDictionary[compareResult];
                return true;
            }

            tooltipText = null;
            return false;
        }


        /// <summary>
        /// Dispose this adapter
        /// </summary>
        /// <param name="disposing">Indicates if unmanaged ressources should also be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Event handlers are removed only on explicit disposal, not from a finalizer path.
                if (disposing)
                {
                    UnregisterOnlineDataChangedEvent();
                    UnregisterConsistencyChangedEvent();
                }
            }
            finally
            {
                // Base disposal runs even if unregistering throws.
                base.Dispose(disposing);
            }
        }
        #endregion methods
    }
}
