/*
 * Supplies alarm configuration for an RSE instance: the alarm categories a CPU supports and, from
 * meta data defaults, newly built alarm text and send-and-acknowledge templates keyed by template
 * id. Init must run before any other instance member, because the meta data service and the
 * project compatibility version both come from the stored service provider. The compatibility
 * version decides which send-and-acknowledge template class is built, while text templates always
 * use one class. Each template is created from the CPU's core object, the instance data and its
 * settings proxy, and has its events enabled before it is returned.
 */
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.Adapter;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Logic.Services
{
    public class RseAlarmTemplateService : IRseAlarmTemplateService
    {
        private IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Filled lazily by ProjectCompatibilityVersion; null means not yet resolved or not
        /// provided.
        /// </summary>
        private Version m_ProjectCompatibilityVersion = null;

        public Version ProjectCompatibilityVersion
        {
            get
            {
                // A null result is not cached, so the lookup repeats on every access until the
                // provider supplies a Version. Reading this before Init throws, because the
                // provider field is still null.
                if (m_ProjectCompatibilityVersion == null)
                {
                    m_ProjectCompatibilityVersion = m_ServiceProvider.GetService(typeof(Version)) as Version;
                }
                return m_ProjectCompatibilityVersion;
            }
        }

        public void Init(IServiceProvider serviceProvider)
        {
            this.m_ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Static and independent of Init. Builds a new list on each call: the base categories
        /// first, then CPU-specific ones. With null instance data or no CPU core object, only the
        /// base categories are returned.
        /// </summary>
        public static IList<AlarmCategoryTypeId> GetSupportedAlarmCategories(IRseInstanceData instanceData)
        {
            List<AlarmCategoryTypeId> supportedAlarmCategories = new List<AlarmCategoryTypeId>();

            supportedAlarmCategories.Add(AlarmCategoryTypeId.Error);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.Warning);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.ModeService);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.ModeInspection);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.StateChange);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.Operation);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.Runtime);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.MaintenanceDemanded);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.MaintenanceRequired);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific1);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific2);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific3);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CpuFaultTask);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.RunningMotionTask);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.Command);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific4);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.DynamicEngineering);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific5);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CpuMultipleTestCode);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.ModCat);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific6);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific7);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.CustomerSpecific8);

            supportedAlarmCategories.Add(AlarmCategoryTypeId.StockStateVariableRead);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.StockStateVariableWrite);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.StockStateVariableWriteAndRead);

            supportedAlarmCategories.Add(AlarmCategoryTypeId.AlarmS);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.ModuleStatus);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.RedundancyEvent);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.SynchronousCycleTimeExceeded);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.DiagFiredEvent);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.DiagNormalEvent);
            supportedAlarmCategories.Add(AlarmCategoryTypeId.Analog);

            if (null != instanceData && null != instanceData.CpuCoreObject)
            {
                IRSECoreObject cpuData = instanceData.CpuCoreObject;

                // CPUs that are neither 1500, PC station manager nor 1200 G2 get the two Modbus
                // TCP categories instead of the V1 and Drive categories.
                if (cpuData.Is1500erCPUOrPCStationManager 
                  || cpuData.Is1200G2erCPU )
                {
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1SpecialRedundancyLostEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1SpecialRedundancyActiveEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1SpecialRedundancyNotActive);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1LimitExceededEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1LimitChangeUpEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1LimitChangeDownEvent);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DiagnosticAreaEntryFired);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DiagnosticAreaEntryGoing);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DiagnosticAreaEntryGone);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ConstDetails);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ConstAssigned);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ConstNew);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ConnectionChangeMismatchEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ConnectionChangeFromMismatchEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ConnectionChangeAgreementEvent);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ModePLTest);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ModePrepareRun);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ModeStop);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ControllerFaultStateEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ControllerFaultFlushEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ControllerNormalStateEvent);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1CounterSpecialFired);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1CounterSpecialGoing);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1CounterSpecialGone);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ActuatorValueAdjustmentCompleted);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ActuatorValueAdjustmentStarted);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1ActuatorValueAdjustmentCanceled);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DiagnosticSpecialFlushEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DiagnosticSpecialFiredEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DiagnosticSpecialGoingEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DiagnosticSpecialGoneEvent);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DynamicConfigurationChange);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DeviceReplacementCompletedEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DeviceReplacementStartedEvent);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1DeviceReplacementCanceledEvent);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1SynchronizationStateDlockEnd);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1SynchronizationStateDlockStart);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1SynchronizationStateDlockStop);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.V1LoopVarCodeEvent);

                    supportedAlarmCategories.Add(AlarmCategoryTypeId.Drive);

                    string fwVersion = cpuData.FwVersion; // e.g. V2.2.15
                    // Any firmware string not starting with V1.0 or V1.1 counts as new enough,
                    // e.g. "V2.2.15" gives true and "V1.1.3" gives false.
                    bool version3_0_0_orHigher = true;
                    if (fwVersion.StartsWithInvariantCulture("V1.0") || fwVersion.StartsWithInvariantCulture("V1.1"))
                    {
                        version3_0_0_orHigher = false;
                    }

                    // A 1200 G2 CPU always gets these two categories whatever its firmware, while
                    // a 1500 CPU on "V1.0.2" does not.
                    if (version3_0_0_orHigher || cpuData.Is1200G2erCPU)
                    {
                        supportedAlarmCategories.Add(AlarmCategoryTypeId.UnitClassDevice);
                        supportedAlarmCategories.Add(AlarmCategoryTypeId.TechFunctionDevice);
                    }
                }
                else
                {
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.ModbusTCPAlarm);
                    supportedAlarmCategories.Add(AlarmCategoryTypeId.ModbusTCPDiagnosis);
                }
            }

            return supportedAlarmCategories;
        }

        /// <summary>
        /// Builds new template objects on every call, so callers do not share instances between
        /// calls. Requires a non-null CpuCoreObject whose TheObject is an ICoreObject, or the cast
        /// throws. A duplicate id among the meta data defaults makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public IDictionary<string, IAlarmDataTemplate> GetAlarmTextTemplates(IRseInstanceData instanceData)
        {
            if (instanceData == null)
                throw new ArgumentNullException("instanceData");

            IRseMetaDataService metaDataService = (IRseMetaDataService)m_ServiceProvider.GetService(typeof(IRseMetaDataService));

            int compatibilityVersionMajor = GetProjectCompatibilityVersionMajor();

            Dictionary<string, IAlarmDataTemplate> alarmTextTemplates = new Dictionary<string, IAlarmDataTemplate>();
            foreach (IAlarmDataTemplateDefaults defaults in metaDataService.AlarmTextTemplates)
            {
                // Text templates use the V12 class regardless of the project compatibility
                // version.
                var alarmTemplateV12 = new AlarmTemplateV12(defaults, (Siemens.Automation.ObjectFrame.ICoreObject)instanceData.CpuCoreObject.TheObject, instanceData, instanceData.SettingsProxy);
                alarmTemplateV12?.EnableEvents();
                alarmTextTemplates.Add(defaults.id, alarmTemplateV12);
            }

            return alarmTextTemplates;
        }

        /// <summary>
        /// Follows the same construction pattern as GetAlarmTextTemplates, with the same non-null
        /// CPU core object and unique id requirements, but the template class is chosen by project
        /// compatibility version.
        /// </summary>
        public IDictionary<string, IAlarmDataTemplate> GetAlarmSendAndAckTemplates(IRseInstanceData instanceData)
        {
            if (instanceData == null)
                throw new ArgumentNullException("instanceData");

            IRseMetaDataService metaDataService = (IRseMetaDataService)m_ServiceProvider.GetService(typeof(IRseMetaDataService));

            var alarmSendAndAckTemplates = new Dictionary<string, IAlarmDataTemplate>();

            bool isV13SP1orNewer = false;
            int compatibilityVersionMajor = GetProjectCompatibilityVersionMajor();
            if (compatibilityVersionMajor > 13 ||
                (compatibilityVersionMajor == 13 && GetProjectCompatibilityVersionBuild() > 0))
            {
                isV13SP1orNewer = true;
            }

            foreach (var defaults in metaDataService.AlarmSendAndAckTemplates)
            {
                var alarmTemplateV14 = CreateAlarmSendAndAckTemplate(isV13SP1orNewer, defaults, instanceData);
                alarmSendAndAckTemplates.Add(defaults.id, alarmTemplateV14);
            }

            return alarmSendAndAckTemplates;
        }

        /// <summary>
        /// Returns -1 when no compatibility version is available, so every version comparison fails
        /// and the V12 send-and-acknowledge template is chosen.
        /// </summary>
        private int GetProjectCompatibilityVersionMajor()
        {
            int compatibilityVersionMajor = -1;
            if (ProjectCompatibilityVersion != null)
            {
                compatibilityVersionMajor = ProjectCompatibilityVersion.Major;
            }
            return compatibilityVersionMajor;
        }

        /// <summary>
        /// Returns Version.Build, or -1 when no version is available; System.Version also reports
        /// -1 when its build component was never set.
        /// </summary>
        private int GetProjectCompatibilityVersionBuild()
        {
            int compatibilityVersionBuild = -1;
            if (ProjectCompatibilityVersion != null)
            {
                compatibilityVersionBuild = ProjectCompatibilityVersion.Build;
            }
            return compatibilityVersionBuild;
        }

        /// <summary>
        /// Both branches build a subclass of AlarmSendAndAcknowledgeTemplate from the same
        /// arguments; only the class differs. Events are enabled before the template leaves this
        /// method.
        /// </summary>
        private IAlarmDataTemplate CreateAlarmSendAndAckTemplate(bool isV13SP1orNewer, IAlarmDataTemplateDefaults template, IRseInstanceData instanceData)
        {
            AlarmSendAndAcknowledgeTemplate templateSendAndAck = null;
            if (isV13SP1orNewer)
            {
                templateSendAndAck = new AlarmSendAndAcknowledgeTemplateV14(template, (Siemens.Automation.ObjectFrame.ICoreObject)instanceData.CpuCoreObject.TheObject, instanceData, instanceData.SettingsProxy);
            }
            else
            {
                templateSendAndAck = new AlarmSendAndAcknowledgeTemplateV12(template, (Siemens.Automation.ObjectFrame.ICoreObject)instanceData.CpuCoreObject.TheObject, instanceData, instanceData.SettingsProxy);
            }
            templateSendAndAck?.EnableEvents();
            return templateSendAndAck;
        }
    }
}
