using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Onl.BackEnd.BlockLogic;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.Openness.ProDiag;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.Toolbox.Errorhandling;
using Siemens.Welrator.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ICachedBlocksManager = Siemens.Automation.Onl.BackEnd.GlobalServices.ICachedBlocksManager;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Property adapter <see cref="IPropertyAdapter"/> for supervisions. This type can be consumed by native property
    /// grid "PropertyGridView".
    /// </summary>
    public class PropertyAdapterSupervisionAmount : IPropertyAdapter, IPropertyValidateValue
    {
        /// <summary>
        /// The limit is chosen per block by ProDiag version: exactly "V1.0" allows 250. Any other
        /// version string, including an unknown one, allows 1000.
        /// </summary>
        private const int c_MaximumSupervisionsAmountV1 = 250;
        private const int c_MaximumSupervisionsAmountV2 = 1000;

        private readonly ICodeBlock m_CodeBlock;

        private readonly IWorkingContext m_WorkingContext;

        private ISupervisionManager m_SupervisionManager;

        /// <summary>
        /// Absent on target if ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget == false.
        /// </summary>
        private readonly bool m_ProdiagAbsentOnTarget;

        private ISupervisionManager SupervisionManager
        {
            get
            {
                if (m_SupervisionManager == null)
                {
                    // The supervision manager is loaded on first use and cached. If the loaded
                    // object is not an ISupervisionManager the cast yields null, so the load is
                    // retried on the next access.
                    m_SupervisionManager =
                        m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.ProDiagSv.DOL.Services.SupervisionManager") as
                            ISupervisionManager;
                }

                return m_SupervisionManager;
            }
        }

        private int GetSvLimitForCurrentVersion
        {
            get
            {
                var proDiagVersion = ProDiagVersions.GetProDiagBlockVersion(m_CodeBlock);
                if (proDiagVersion == "V1.0")
                {
                    return c_MaximumSupervisionsAmountV1;
                }
                return c_MaximumSupervisionsAmountV2;
            }
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="codeBlock">Code block where supervision is listed</param>
        public PropertyAdapterSupervisionAmount(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
                throw new ArgumentNullException("codeBlock");

            m_CodeBlock = codeBlock;

            // Prerequisits for service provider <see cref="IPropertyValidateValue"/>.
            m_WorkingContext = m_CodeBlock.GetWorkingContext();

            // This is evaluated once at construction. If it is true, events, value and validation
            // are all turned into no-ops.
            m_ProdiagAbsentOnTarget = !ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(m_CodeBlock.PLC);
        }

        /// <summary>
        /// This method is used for enable/disable the properties
        /// </summary>
        public bool Browsable
        {
            get { return true; }
        }

        /// <summary>
        /// The event is fired when the <see cref="PropertyValue"/> changed. Consumer could
        /// write back new value via <see cref="PropertyValue"/>.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                if (m_ProdiagAbsentOnTarget)
                {
                    return;
                }

                if (value != null)
                {
                    // The notification subscription is made only when the first handler arrives,
                    // so any number of grid subscribers share one cookie.
                    if (m_PropertyChanged == null || !m_PropertyChanged.GetInvocationList().Any())
                    {
                        var supervisionNotificationServiceCreator = (ISupervisionNotificationServiceCreator)m_WorkingContext.DlcManager.Load(
                            "Siemens.Welrator.Lang.ProDiagSv.DOL.Services.SupervisionNotificationServiceCreator");

                        m_SupervisionNotificationService = supervisionNotificationServiceCreator.GetProDiagNotificationService();

                        m_SupervisionAddedRemovedSubscriptionCookie = m_SupervisionNotificationService
                            .SubscribeSupervisionChanged(m_CodeBlock,
                                SupervisionSubscriptionType.SubscribeOnAddRemoveSupervisions, OnSupervisionAddedRemoved);
                    }

                    // Null handlers are ignored, so they neither subscribe nor count toward the
                    // shared subscription.
                    m_PropertyChanged += value;
                }
            }

            remove
            {
                if (m_ProdiagAbsentOnTarget)
                {
                    return;
                }

                m_PropertyChanged -= value;

                // When the last handler leaves, the cookie is released and cleared, so a later add
                // subscribes again instead of leaking the old one.
                if (m_PropertyChanged == null || !m_PropertyChanged.GetInvocationList().Any())
                {
                    if (m_SupervisionAddedRemovedSubscriptionCookie != null)
                    {
                        m_SupervisionNotificationService.UnSubscribe(m_SupervisionAddedRemovedSubscriptionCookie);
                        m_SupervisionAddedRemovedSubscriptionCookie = null;
                    }

                    m_SupervisionNotificationService = null;
                }
            }
        }

        /// <summary>
        /// This method is used for getting the property value. Called by "PropertyGridView" control.
        /// </summary>
        /// <returns>
        /// Returns property value which is displayed in native property grid "PropertyGridView".
        /// </returns>
        public object PropertyValue
        {
            get
            {
                if (m_ProdiagAbsentOnTarget)
                {
                    return string.Empty;
                }

                // The count is recomputed on every read and is not cached. In online mode this may
                // trigger regeneration.
                var count = CalculateSupervisionAmount();

                // The resource text is formatted with the current count and the limit for this
                // block's version, for example "12" against 250 for a V1.0 block.
                var multiLanguageString = new MultiLanguageString("SupervisionCount", typeof(PropertiesNames),
                    count.ToString(),
                    GetSvLimitForCurrentVersion);

                return multiLanguageString.ToString();
            }
            // The value is display-only; writes are dropped.
            set
            {
                // You shall not set values.
            }
        }

        /// <summary>
        /// This method is used for getting the type converter.
        /// </summary>
        public TypeConverter TypeConverter
        {
            get { return TypeDescriptor.GetConverter(typeof(string)); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// This method is used for getting the type editor.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                // because Siemens.Automation.Utilities.PropertyGridTypeEditorsCustomizedFactory.GetEditor
                // is the single one who creates and caches UI types and because said factory tacitly only caches
                // factory based editors this editor can be passed as is without being impacted by
                // caching.
                return TypeDescriptor.GetEditor(typeof(string), typeof(UITypeEditor));
            }
        }

        /// <summary>
        /// This method is used for getting a read only property.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This method is used for enable/disable the dot on the right side
        /// </summary>
        public bool Enable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This method is used for getting the property type.
        /// </summary>
        public Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// This method is used for getting the property's name. The name has to be UI language
        /// independent and compatible with XML element's name. The name is used by external
        /// layers for recognizing the specific property uniquely.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return "SupervisionAmountTextBox";
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// This method is used for getting the property owner
        /// </summary>
        public object PropertyOwner
        {
            get { return m_CodeBlock; }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
            }
        }

        /// <summary>Gets the service object of the specified type. </summary>
        /// <returns>An object that specifies the type of service object to get.</returns>
        /// <param name="serviceType">A service object of type <paramref name="serviceType" />.</param>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyValidateValue))
                return this;
            else
                return null;
        }

        /// <summary>
        /// This method is used for setting a value without a command.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValueWithoutCommand(object value)
        {
            //DO NOTHING
        }

        /// <summary>
        /// This method is used for checking if the modification from user is valid or not.
        /// </summary>
        /// <param name="inputValue">Value property will be set with.</param>
        /// <param name="typeContext">Context of callee.</param>
        /// <param name="cultureInfo">Result of <see cref="IFrameApplication3.GetCurrentUICulture"/>.</param>
        /// <param name="errorInfo">Error info.</param>
        /// <returns>
        /// <c>true</c>: the modification can be committed to backing model
        /// <c>false</c>: the modification cannot be committed to backing model
        /// </returns>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (m_ProdiagAbsentOnTarget)
            {
                // Probably doesn't matter what we return.
                return false;
            }

            if (errorInfo == null)
                return false;

            if (inputValue == null)
                return false;

            // Always returns true so the value is not blocked. An exceeded limit is reported only
            // through errorInfo, for example 251 supervisions on a V1.0 block.
            if (CalculateSupervisionAmount() > GetSvLimitForCurrentVersion)
            {
                //Fill the ErrorInfo with error information.
                errorInfo.ErrorState = ErrorState.ErrorOccured;
                errorInfo.ErrorDescription = new MultiLanguageString("SupervisionMaxExceeded", typeof(PropertiesNames)).ToString();
            }
            else
            {
                errorInfo.ErrorState = ErrorState.NoError;
            }
            return true;
        }

        /// <summary>
        /// Calculates the supervision amount
        /// </summary>
        private int CalculateSupervisionAmount()
        {
            // When online and the global container is missing, the online block is regenerated
            // through the online command invoker before counting. Resetting the alive timestamp to
            // the default DateTime comes first, ahead of Regenerate.
            if (m_CodeBlock.PLC.IsOnline)
            {
                var supervisionContainer = m_CodeBlock.GetGlobalSupervisionContainer();
                if (supervisionContainer == null)
                {
                    var onlineBlock = m_CodeBlock as IOnlineBlock;

                    m_CodeBlock.CoreObject.LoadDlc<IOnlineCommandInvoke>("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke").Invoke(() =>
                    {
                        if (onlineBlock == null)
                        {
                            return;
                        }
                        onlineBlock.TimeStamps.Set(TimestampType.RTSAlive, new DateTime());
                        onlineBlock.Regenerate();
                    });
                }
            }

            // The total is the global container plus every block-instance container plus every
            // assigned UDT-instance supervision tied to this supervision FB.
            var globalSupervisionContainer = SupervisionManager.SupervisionContainerProvider.GetGlobalSupervisionContainer(m_CodeBlock);
            var blockInstSupervisionContainers = SupervisionManager.GetAllBlockInstSupervisionContainerForSupervisionFb(m_CodeBlock.CoreObject);
            var supervisionAmount = globalSupervisionContainer.SupervisionCount;

            foreach (var blockInstSupervisionContainer in blockInstSupervisionContainers)
            {
                supervisionAmount += blockInstSupervisionContainer.SupervisionCount;
            }

            var udtInstSupervisionGroups = SupervisionManager.GetAllUdtInstSupervisionGroupsForSupervisionFb(m_CodeBlock.CoreObject);
            foreach (var udtInstSupervisionGroup in udtInstSupervisionGroups)
            {
                // Count method doesn't work for this attribute
                supervisionAmount += udtInstSupervisionGroup.AssignedUdtInstSupervisions.Count();
            }

            return supervisionAmount;
        }

        private void OnSupervisionAddedRemoved(ISupervision supervision, SupervisionSubscriptionType subscriptionType,
            SupervisionProperties changedProperties)
        {
            // Notifications arrive only while at least one handler is subscribed. Each one tells
            // the grid to re-read the recomputed count.
            if (m_PropertyChanged != null)
                m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
        }

        /// <summary>
        /// This event is used to trigger the "update" method in external layer.
        /// </summary>
        internal EventHandler m_ValueChanged;

        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        private IProDiagNotificationService m_SupervisionNotificationService;
        private ICookie m_SupervisionAddedRemovedSubscriptionCookie;

    }
}
