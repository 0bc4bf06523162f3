/*
 * Exposes the data-binding properties for one alarm event class by building property adapters
 * around a matching alarm send-and-acknowledge template. Init may run only once. It fetches the
 * template dictionary from the alarm template service on the instance data, maps the title
 * resource id to a template key, and creates title, send, acknowledgement, alarm-class and
 * priority adapters for the template it finds. The acknowledgement and alarm-class adapters are
 * chosen by template version. Enable and network-fault adapters are added in every case, and
 * GetService answers only IPropertyContainer queries with this instance.
 */
using System;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Logic.DataBinding.Adapters;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class AlarmEventsDataPropertyContainer : PropertyContainerBase, IAlarmEventsDataPropertyContainer
    {
        #region internal members

        /// <summary>
        /// Returns the whole template dictionary fetched during Init, keyed by template id. It is
        /// null until Init has run.
        /// </summary>
        internal System.Collections.Generic.IDictionary<string, IAlarmDataTemplate> FaultCategories
        {
            get
            {
                return m_AlarmSendAndAckTemplates;
            }
        }

        #endregion

        #region public members

        /// <summary>
        /// Gets the alarm template
        /// </summary>
        public IAlarmDataTemplate AlarmTemplate
        {
            // This is null before Init. It is also null after Init when the resource id is unknown
            // or the dictionary has no entry for the mapped key, because TryGetValue sets its out
            // value to default on a miss.
            get
            {
                return m_AlarmTemplate;
            }
        }

        #endregion

        #region private constants

        private const String c_AlarmEventForFaultResourceId = "AlarmEventForFaultTitle";
        private const String c_AlarmEventForMaintenanceRequiredResourceId = "AlarmEventForMaintenanceRequiredTitle";
        private const String c_AlarmEventForMaintenanceDemandedResourceId = "AlarmEventForMaintenanceDemandedTitle";
        private const String c_AlarmEventForInfoResourceId = "AlarmEventForInfoTitle";
        /// <summary>
        /// These are keys into the template dictionary, and Init maps each title resource id above
        /// to one of them.
        /// </summary>
        private const String c_TemplateIdInfo = "Info";
        private const String c_TemplateIdFault = "Fault";
        private const String c_TemplateIdMaintenanceRequired = "MaintenanceRequired";
        private const String c_TemplateIdMaintenanceDemandeds = "MaintenanceDemanded";

        #endregion

        #region private members
        /// <summary>
        /// Guards Init against a second call. It is set before the service is queried or any
        /// adapter is built, so an exception later in Init still leaves the container marked as
        /// initialised.
        /// </summary>
        private bool m_InitCalled = false;
        private System.Collections.Generic.IDictionary<string, IAlarmDataTemplate> m_AlarmSendAndAckTemplates;
        private IAlarmDataTemplate m_AlarmTemplate;

        #endregion

        #region constructors

        /// <summary>
        /// The constructor is internal. The collections obtain instances through InstanceFactory
        /// and call Init before use.
        /// </summary>
        internal AlarmEventsDataPropertyContainer()
        {
        }

        #endregion

        #region IAlarmEventsDataPropertyContainer implementation

        /// <summary>
        /// Inits the instance data.
        /// </summary>
        /// <param name="instanceData">The data.</param>
        /// <param name="eventClassPropertyNameResourceId">The event class.</param>
        public void Init(IRseInstanceData instanceData, string eventClassPropertyNameResourceId)
        {
            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            if (eventClassPropertyNameResourceId == null)
            {
                throw new ArgumentNullException("eventClassPropertyNameResourceId");
            }

            // An empty id is rejected with RseException rather than an argument exception. A
            // non-empty but unknown id is accepted and only produces no template adapters.
            if (eventClassPropertyNameResourceId.Length == 0)
            {
                throw new RseException("No valid resource id given.");
            }

            if (m_InitCalled)
            {
                throw new System.InvalidOperationException("Allready initalised. Reinit not supported.");
            }

            m_InitCalled = true;

            MessageTypePropertyAdapterBase titleAdapter = null;
            MessageTypePropertyAdapterBase sendAdapter = null;
            MessageTypePropertyAdapterBase ackAdapter = null;
            MessageTypePropertyAdapterBase alarmClassAdapter = null;
            Siemens.Automation.Basics.DataBinding.IPropertyAdapter alarmClassPriorityAdapter = null;

            // Requires the instance data to provide IRseAlarmTemplateService. The dictionary it
            // returns may be null, and the lookup below allows for that.
            IRseAlarmTemplateService alarmTemplateService = (IRseAlarmTemplateService)instanceData.GetService(typeof(IRseAlarmTemplateService));
            m_AlarmSendAndAckTemplates = alarmTemplateService.GetAlarmSendAndAckTemplates(instanceData);
            string templateId = null;
            // For example, "AlarmEventForMaintenanceDemandedTitle" maps to the key
            // "MaintenanceDemanded". Any other id leaves templateId null and skips the lookup.
            switch (eventClassPropertyNameResourceId)
            {
                case c_AlarmEventForFaultResourceId:
                    templateId = c_TemplateIdFault;
                    break;
                case c_AlarmEventForMaintenanceRequiredResourceId:
                    templateId = c_TemplateIdMaintenanceRequired;
                    break;
                case c_AlarmEventForMaintenanceDemandedResourceId:
                    templateId = c_TemplateIdMaintenanceDemandeds;
                    break;
                case c_AlarmEventForInfoResourceId:
                    templateId = c_TemplateIdInfo;
                    break;
            }
            // TryGetValue writes straight into m_AlarmTemplate, so the AlarmTemplate property
            // holds the lookup result. A stored null value is possible and is checked next.
            if (templateId != null && m_AlarmSendAndAckTemplates != null && m_AlarmSendAndAckTemplates.TryGetValue(templateId, out m_AlarmTemplate))
            {
                if (m_AlarmTemplate != null)
                {
                    titleAdapter = new AlarmEventsTitleAdapter(eventClassPropertyNameResourceId, m_AlarmTemplate, instanceData.SettingsProxy, this, instanceData);                    
                    sendAdapter = new AlarmEventsSendAlarmAdapter(m_AlarmTemplate, instanceData.SettingsProxy, this, instanceData);
                    
                    // A template that is neither V14 nor V12 leaves ackAdapter and
                    // alarmClassAdapter null. That suppresses every template adapter in the check
                    // below.
                    if (m_AlarmTemplate is AlarmSendAndAcknowledgeTemplateV14)
                    {
                        ackAdapter = new AlarmEventsAcknowledgementAdapterV13SP1(m_AlarmTemplate, instanceData.SettingsProxy, this, instanceData);
                        alarmClassAdapter = new AlarmEventsAlarmClassAdapterV13SP1(m_AlarmTemplate, instanceData.SettingsProxy, this, instanceData);
                    }
                    else if (m_AlarmTemplate is AlarmSendAndAcknowledgeTemplateV12)
                    {
                        ackAdapter = new AlarmEventsAcknowledgementAdapterV12(m_AlarmTemplate, instanceData.SettingsProxy, this, instanceData);
                        alarmClassAdapter = new AlarmEventsAlarmClassAdapterV12(m_AlarmTemplate, instanceData.SettingsProxy, this, instanceData);
                    }

                    // The priority adapter is built for any non-null template, but it is added
                    // only when the other four adapters exist.
                    alarmClassPriorityAdapter = new AlarmEventsAlarmClassPriorityPropertyAdapter(m_AlarmTemplate);
                }
            }
            // The template adapters are added all together or not at all. The priority adapter is
            // not part of this check, but it is always non-null when the other four are. The order
            // of adds is title, send, acknowledgement, alarm class, then priority.
            if (titleAdapter != null && sendAdapter != null && ackAdapter != null && alarmClassAdapter != null)
            {
                Add(titleAdapter);
                Add(sendAdapter);
                Add(ackAdapter);
                Add(alarmClassAdapter);
                Add(alarmClassPriorityAdapter);
            }
            // These two adapters are added whether or not a template was found, so even an unknown
            // event class exposes them.
            Add(new EnableRseAdapter(this, instanceData));
            Add(new NetworkFaultsAsMaintenanceAdapter(this, instanceData));
        }

        #region IServiceProvider implementation

        /// <summary>
        /// Returns the instance for IPropertyContainer interface queries.
        /// </summary>
        /// <param name="serviceType">The requested service type.</param>
        /// <returns>
        /// The instance for IPropertyContainer interface queries.
        /// </returns>
        public Object GetService(Type serviceType)
        {
            // Returns this only for exactly the IPropertyContainer type. A null type or any other
            // type, including a derived interface, returns null.
            return (serviceType != null && serviceType.Equals(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer))) ? this : null;
        }

        #endregion

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">An other instance.</param>
        /// <returns>
        /// A value indicating whether both instances are equal. Is dedicated for selection part support.
        /// </returns>
        public bool Equals(IAlarmEventsDataPropertyContainer other)
        {
            // Delegates to the base class, which decides what counts as equal.
            return base.Equals(other);
        }

        #endregion
    }
}
