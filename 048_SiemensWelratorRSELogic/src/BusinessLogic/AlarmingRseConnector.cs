using System;
using System.Linq;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Model;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Model.IPI.File.Private;
using Siemens.Welrator.AlarmServices;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// Copies the RSE CPU settings, EnableRse and the modified time, between a controller target
    /// and its IPI target. The DLC members only keep the working context.
    /// </summary>
    class AlarmingRseConnector : Siemens.Welrator.AlarmServices.Interfaces.IAlarmingRseConnector, IDlc
    {
        #region Members

        private IWorkingContext m_WorkingContext;


        #endregion

        #region Properties

        /// <summary>
        /// Returns whether the instance can be unloaded
        /// </summary>
        /// <value>PreDetachResults</value>
        public PreDetachResults CanUnload
        {
            get
            {
                // Unloading is always allowed, since the only state held is the working context.
                return PreDetachResults.OK;
            }
        }

        /// <summary>
        /// Returns the class name for logging and diagnostic purpose.
        /// </summary>
        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Attach the current instance with a specified working context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>True, if attaching was successful; otherwise false</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Get the current working context.
        /// </summary>
        /// <returns>Current working context or null.</returns>
        public IWorkingContext WorkingContext
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return m_WorkingContext;
            }
        }

        /// <summary>
        /// Clone the current DLC instance and attach the copy with a new context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>The clone of the DLC instance or null if clone is nor possible.</returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // Always null, which the contract reads as cloning not being possible.
            return null;
        }

        /// <summary>
        /// Detach the current working context.
        /// </summary>
        public void Detach()
        {
        }

        /// <summary>
        /// Is called after attach method.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Is called before detach method.
        /// </summary>
        public void PreDetach()
        {
        }

        #endregion

        #region IAlarmingRseConnector Members

        /// <summary>
        /// Export the rse cpu settings from the alarm server to the alarm server file
        /// </summary>
        /// <param name="controllerTarget">The controller target</param>
        /// <param name="ipiTarget">The iPI target</param>
        public void ExportIpiData(ICoreObject controllerTarget, ICoreObject ipiTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            if (ipiTarget == null)
            {
                throw new ArgumentNullException("ipiTarget");
            }
            var controllerTargetCoreObject = new RSECoreObject(controllerTarget);
            var ipiTargetCoreObject = new RSECoreObject(ipiTarget);
            // Writes IPI settings only when the controller has settings of its own.
            CreateCpuSettings(controllerTargetCoreObject, ipiTargetCoreObject);
        }

        /// <summary>
        /// Reimport the rse cpu settings from the alarm server file to the alarm server
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="ipiTarget">The IPI target.</param>
        public void ReImportIpiData(ICoreObject controllerTarget, ICoreObject ipiTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            if (ipiTarget == null)
            {
                throw new ArgumentNullException("ipiTarget");
            }
            var alarmServerTargetCoreObject = new RSECoreObject(controllerTarget);
            var ipiCoreObject = new RSECoreObject(ipiTarget);
            // Replaces the controller's settings entirely with those linked to the IPI target.
            ReImportCpuSettings(alarmServerTargetCoreObject, ipiCoreObject);
        }

        /// <summary>
        /// During assign the IPI object should be changed
        /// </summary>
        /// <param name="newIpiTarget">The new ipi targert</param>
        /// <param name="controllerTarget">The controller target</param>
        public void UpdateIpiData(ICoreObject newIpiTarget, ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            if (newIpiTarget == null)
            {
                throw new ArgumentNullException("newIpiTarget");
            }
            var alarmServerTargetCoreObject = new RSECoreObject(controllerTarget);
            var newIpiCoreObject = new RSECoreObject(newIpiTarget);
            UpdateRseSettings(alarmServerTargetCoreObject, newIpiCoreObject);
        }

        #endregion IAlarmingRseConnector Members

        #region Helper

        /// <summary>
        /// Updates the RSE settings
        /// if no IPI RSE settingss exist in the controller, then the IPI RSE settings will be created
        /// if no RSE settigs exsit in the IPI, then the one in the controller will be deleted
        /// otherwise, the modified time stamp is updated if existing settings are modfied
        /// </summary>
        /// <param name="controllerTarget">The controller target</param>
        /// <param name="newIpiTarget">The ipi target with new settings</param>
        private void UpdateRseSettings(IRSECoreObject controllerTarget, IRSECoreObject newIpiTarget)
        {
            // use relations to get the cpu settings
            var cpuSettings = controllerTarget.GetLinkedObject(RseCpuSettingsData.InRelations.ControllerTargetDataToRseCpuSettingsData);
            // no cpu settings found
            if (cpuSettings == null)
            {
                // With no controller settings there is nothing to update in place, so a full
                // reimport creates them from the IPI if it has any.
                ReImportCpuSettings(controllerTarget, newIpiTarget);
                return;
            }
            // use relations to get the ipi cpu settings
            var ipiCpuSettings = newIpiTarget.GetLinkedObject(IPIRseCpuSettingsData.InRelations.RseCpuSettingsData);
            // Only EnableRse and ModifiedTime are copied. The existing controller object is kept,
            // so its other attributes stay as they are.
            if (ipiCpuSettings != null)
            {
                var rseCpuSettings = cpuSettings.GetAttributeSet<IRseCpuSettingsData>();
                var ipiRseCpuSettings = ipiCpuSettings.GetAttributeSet<IIPIRseCpuSettingsData>();
                rseCpuSettings.EnableRse = ipiRseCpuSettings.EnableRse;
                // Takes the IPI's timestamp rather than the current time, so both sides carry the
                // same modified time afterwards.
                cpuSettings.GetCoreAttributes().ModifiedTime = ipiRseCpuSettings.ModifiedTime;
            }
            else
            {
                // remove cpu settings if no ipi is available
                cpuSettings.Delete();
            }
        }

        /// <summary>
        /// Creates Rse settings of the IPI
        /// </summary>
        /// <param name="controllerTarget">The controller target</param>
        /// <param name="ipiTarget">The ipi target</param>
        private static void ReImportCpuSettings(IRSECoreObject controllerTarget, IRSECoreObject ipiTarget)
        {
            // removing controller target settings via relation
            var cpuSetting = controllerTarget.GetLinkedObject(RseCpuSettingsData.InRelations.ControllerTargetDataToRseCpuSettingsData);
            // Deleting first means the controller never holds two settings objects. If the IPI has
            // none, the controller ends with none.
            if (cpuSetting != null)
            {
                cpuSetting.Delete();
            }
            // importing ipi target settings via relation
            var cpuIpiSetting = ipiTarget.GetLinkedObject(IPIRseCpuSettingsData.InRelations.RseCpuSettingsData);
            if (cpuIpiSetting != null)
            {
                var createParamsInitializer = new CreateParamsInitializer(1);
                var attributeSetInitializer = new AttributeSetInitializer(60);
                var ipiRseCpuSettings = cpuIpiSetting.GetAttributeSet<IIPIRseCpuSettingsData>();
                attributeSetInitializer.Add("EnableRse", ipiRseCpuSettings.EnableRse);
                createParamsInitializer.Add(typeof(IRseCpuSettingsData).FullName, attributeSetInitializer);
                // Non-transient, so the settings are persisted. The same initializer serves as
                // both Initializer and CustomInitializer.
                var createParams = new CreateParams() { Transient = false, Subtype = string.Empty, Initializer = createParamsInitializer, CustomInitializer = createParamsInitializer };
                cpuSetting = controllerTarget.CreateRseCpuSettingsDataInstance(createParams);
                // Set after creation so the value matches the IPI instead of the creation time.
                cpuSetting.GetCoreAttributes().ModifiedTime = ipiRseCpuSettings.ModifiedTime;
                //TimeOfLastController needs not to be transfered.
            }
        }

        /// <summary>
        /// Create cpu settings of the controller target
        /// </summary>
        /// <param name="controllerTarget">The controller target</param>
        /// <param name="ipiTarget">The ipi taget</param>
        private static void CreateCpuSettings(IRSECoreObject controllerTarget, IRSECoreObject ipiTarget)
        {
            // use relations to get the cpu settings
            var cpuSettings = controllerTarget.GetLinkedObject(RseCpuSettingsData.InRelations.ControllerTargetDataToRseCpuSettingsData);
            // Without controller settings nothing is created, and any settings already on the IPI
            // are left untouched.
            if (cpuSettings != null)
            {
                var createParamsInitializer = new CreateParamsInitializer(1);
                var attributeSetInitializer = new AttributeSetInitializer(61);
                var coreAttributes = cpuSettings.GetCoreAttributes();
                // Unlike the reimport path, the modified time goes in with the create parameters
                // here instead of being set afterwards.
                attributeSetInitializer.Add("ModifiedTime", coreAttributes.ModifiedTime);
                var rseCpuSettings = cpuSettings.GetAttributeSet<IRseCpuSettingsData>();
                attributeSetInitializer.Add("EnableRse", rseCpuSettings.EnableRse);
                createParamsInitializer.Add(typeof(IIPIRseCpuSettingsData).FullName, attributeSetInitializer);
                var createParams = new CreateParams() { Transient = false, Subtype = string.Empty, Initializer = createParamsInitializer, CustomInitializer = createParamsInitializer };
                ipiTarget.CreateIPIRseCpuSettingsDataInstance(createParams);
            }
        }
        #endregion // Helper
    }
}
