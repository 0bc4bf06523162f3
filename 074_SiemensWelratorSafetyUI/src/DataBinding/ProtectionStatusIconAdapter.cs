/*
 * Supplies the status icon cell of the protection grid: the result of comparing the online and
 * offline password protection of one controller target. Each read builds an F-CPU object for the
 * stored controller target through the core object factory and asks the compare service for its
 * password comparison result. Both services are loaded from the working context's DLC manager. The
 * constructor checks its arguments, then hooks the online data and consistency notifications,
 * which Dispose removes. Through GetService the adapter also acts as value validator, and
 * ValidateValue turns each result into an information message taken from a tooltip table.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Core;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

    /// <summary>
    /// Specifies the logic for the protection grid.
    /// </summary>
    internal class ProtectionStatusIconAdapter : BaseAdapter
    {
        /// <summary>
        /// The controller whose protection state is shown. It is required; null throws in the
        /// constructor.
        /// </summary>
        private readonly ICoreObject m_ControllerTarget;
        /// <summary>
        /// Loaded lazily on first access and cached after that.
        /// </summary>
        private IFailsafeCompareService m_FailsafeCompareService;
        private readonly IWorkingContext m_WorkingContext;
        private TypeConverter m_TypeConverter;
        /// <summary>
        /// Eight entries, one tooltip resource per comparison result; ValidateValue looks results
        /// up here.
        /// </summary>
        private Dictionary<FailsafeProtectionLeafComparisonResult, MultiLanguageString> m_TooltipDictionary;

        /// <inheritdoc/>
        public ProtectionStatusIconAdapter(ICoreObject controllerTarget, IWorkingContext workingContext, IFailsafeOnlineService failsafeOnlineService, ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(failsafeOnlineService, onlineEventProvider)
        {
            // Both null checks run before any event registration, so a constructor that throws
            // leaves no subscription behind.
            m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            RegisterOnlineDataChangedEvent();
            // The grid logic is used only for this registration and is not stored.
            RegisterConsistencyChangedEvent(signatureGridLogic);
            InitializeToolTips();
        }

        private void InitializeToolTips()
        {
            m_TooltipDictionary = new Dictionary<FailsafeProtectionLeafComparisonResult, MultiLanguageString>()
            {
                { FailsafeProtectionLeafComparisonResult.IdenticalAndNoOnlineOfflineFProgramSettings, new MultiLanguageString("ToolTipPasswordNoOnlineOffline", typeof(Controls.FailsafeProtectionLeaf)) },
                { FailsafeProtectionLeafComparisonResult.DifferentValues, new MultiLanguageString("ToolTipPasswordDifferent", typeof(Controls.FailsafeProtectionLeaf)) },
                { FailsafeProtectionLeafComparisonResult.IdenticalValues, new MultiLanguageString("ToolTipPasswordIdentical", typeof(Controls.FailsafeProtectionLeaf)) },
                { FailsafeProtectionLeafComparisonResult.OnlyOnlineValues, new MultiLanguageString("ToolTipPasswordOnlyOnline", typeof(Controls.FailsafeProtectionLeaf)) },
                { FailsafeProtectionLeafComparisonResult.OnlyOfflineValues, new MultiLanguageString("ToolTipPasswordOnlyOffline", typeof(Controls.FailsafeProtectionLeaf)) },
                { FailsafeProtectionLeafComparisonResult.Unknown, new MultiLanguageString("ToolTipPasswordUnknown", typeof(Controls.FailsafeProtectionLeaf)) },
                { FailsafeProtectionLeafComparisonResult.IdenticalValuesOfflineUmac, new MultiLanguageString("ToolTipUmacCorrectlyActive", typeof(Controls.FailsafeProtectionLeaf)) },
                { FailsafeProtectionLeafComparisonResult.OnlineUmacOfflineValues, new MultiLanguageString("ToolTipOfflineUmacOnlinePassword", typeof(Controls.FailsafeProtectionLeaf)) }
            };
        }

        private IFailsafeCompareService FailsafeCompareService
        {
            get
            {
                // If the loaded object is not an IFailsafeCompareService, the as cast gives null,
                // nothing is cached, and the next access loads again.
                return m_FailsafeCompareService ?? (m_FailsafeCompareService = m_WorkingContext.DlcManager.Load(Dlcs.FailsafeCompareService, true) as IFailsafeCompareService);
            }
        }

        private IFailsafeCoreObjectFactory FailsafeObjectFactory
        {
            get
            {
                // Not cached: the factory is requested from the DLC manager on every PropertyValue
                // read.
                return m_WorkingContext.DlcManager.Load(Dlcs.FailsafeCoreObjectFactory) as IFailsafeCoreObjectFactory;
            }
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get
            {
                return "StatusIcon";
            }
        }

        /// <inheritdoc/>
        protected override Type PropertyType
        {
            get { return typeof(FailsafeProtectionLeafComparisonResult); }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            get
            {
                // A new IFCpu is created on every read, so no F-CPU object is kept between reads.
                var cpu = FailsafeObjectFactory.Create<IFCpu>(m_ControllerTarget);
                return FailsafeCompareService.GetPasswordComparisonResult(cpu);
            }
            set
            {
                // Writes are refused; ReadOnly also reports true.
                throw new ReadOnlyException("This adapter is a readonly adapter.");
            }
        }

        /// <inheritdoc/>
        protected override bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            get
            {
                return m_TypeConverter ?? (m_TypeConverter = new StatusComparisonResultConverter());
            }
        }

        /// <summary>
        /// Gets a service with the specific data.
        /// </summary>
        /// <param name="serviceType">Service type.</param>
        /// <returns>Service instance if available, otherwise null.</returns>
        protected override object GetService(Type serviceType)
        {
            // Returning this for both interfaces lets a caller that asks for either one reach this
            // adapter's value and ValidateValue. Any other request falls back to the base.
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

        /// <inheritdoc/>
        protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // inputValue must be a FailsafeProtectionLeafComparisonResult; anything else throws
            // InvalidCastException. Example: DifferentValues sets the description to the text of
            // resource ToolTipPasswordDifferent.
            var result = (FailsafeProtectionLeafComparisonResult)inputValue;
            // The state is always Information and the method returns true, so no value is
            // rejected; the message only carries the text from the tooltip table.
            errorInfo.ErrorState = ErrorState.Information;
            // A result that has no entry in the table throws KeyNotFoundException.
            errorInfo.ErrorDescription = m_TooltipDictionary[result].ToString();

            return true;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The try/finally lets the base cleanup run even if unregistering throws.
            try
            {
                if (disposing)
                {
                    UnregisterOnlineDataChangedEvent();
                    UnregisterConsistencyChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
