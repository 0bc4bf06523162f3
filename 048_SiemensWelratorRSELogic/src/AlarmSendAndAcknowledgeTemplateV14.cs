/*
 * Builds an alarm template whose alarm class, priority, acknowledgement and report flag come from
 * the project's system diagnosis alarm setting whose name equals the default id. When that setting
 * is absent, it falls back to the system alarm class and the defaults. Every getter repeats the
 * lookup from the environment root, through the settings container to the named setting and its
 * business logic, so nothing is cached between calls. Setters discard assigned values, and
 * disposal disables events once before the base disposal runs.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.AlarmServices.Helper;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.SystemDiagnosis.Model;
using Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Settings;

namespace Siemens.Welrator.Rse.Logic
{
	public class AlarmSendAndAcknowledgeTemplateV14 : AlarmSendAndAcknowledgeTemplate
	{
		private bool disposed;
		public override IAlarmClass AlarmClass
		{
			get
			{
				IAlarmClass alarmClass = null;
				ISysDiagAlarmSetting settingsBusinessLogic = GetSettingsBusinessLogic();
				if (settingsBusinessLogic != null)
				{
					alarmClass = settingsBusinessLogic.AlarmClass;
				}
				// A configured class that is deleted or has IsTRef set is treated like a missing
				// one and replaced by the system alarm class for the default acknowledgement flag.
				if (alarmClass == null || ((IBusinessLogicObject)alarmClass).CoreObject.IsDeleted || ((IBusinessLogicObject)alarmClass).CoreObject.IsTRef)
				{
					alarmClass = GetSystemAlarmClass(Defaults.acknowledgement);
				}
				return alarmClass;
			}
			set
			{
			}
		}

		public override int Priority
		{
			get
			{
				// Each read of AlarmClass reruns the whole settings lookup, so this getter
				// performs it twice when a class is found.
				if (AlarmClass != null)
				{
					return AlarmClass.Priority;
				}
				return Defaults.priority;
			}
			set
			{
			}
		}

		public override bool Report
		{
			get
			{
				bool result = Defaults.report;
				ISysDiagAlarmSetting settingsBusinessLogic = GetSettingsBusinessLogic();
				if (settingsBusinessLogic != null)
				{
					// When the setting exists, its Activation flag replaces the default report
					// flag.
					result = settingsBusinessLogic.Activation;
				}
				return result;
			}
			set
			{
			}
		}

		public override bool Acknowledgement
		{
			get
			{
				if (AlarmClass != null)
				{
					return AlarmClass.Acknowledgement;
				}
				return Defaults.acknowledgement;
			}
			set
			{
			}
		}

		public AlarmSendAndAcknowledgeTemplateV14(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider, IRseSettingsProxy settingsProxy)
			: base(alarmDefaults, plcCoreObject, serviceProvider, settingsProxy)
		{
		}

		/// <summary>
		/// Unlike the constructor that takes a settings proxy, this one rejects null arguments, and
		/// it checks them only after the base constructor has run.
		/// </summary>
		public AlarmSendAndAcknowledgeTemplateV14(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider)
			: base(alarmDefaults, plcCoreObject, serviceProvider)
		{
			if (alarmDefaults == null)
			{
				throw new ArgumentNullException("alarmDefaults");
			}
			if (plcCoreObject == null)
			{
				throw new ArgumentNullException("plcCoreObject");
			}
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed && disposing)
			{
				DisableEvents();
			}
			base.Dispose(disposing);
			disposed = true;
		}

		private static ICoreObject GetAlarmSetting(ICoreObject project, string name)
		{
			// Only the first linked settings container is searched, and both collections are
			// disposed once the search returns.
			using (ICoreObjectCollection linkedObjects = project.GetLinkedObjects(SysDiagSettingsContainerData.InRelations.SysDiagSettingsContainer, (GetLinkedObjectsFlags)32))
			{
				using (ICoreObjectCollection linkedObjects2 = linkedObjects[0].GetLinkedObjects(SysDiagSettingsContainerData.AlarmSettings, (GetLinkedObjectsFlags)32))
				{
					return GetAlarmSetting(linkedObjects2, name);
				}
			}
		}

		private static ICoreObject GetAlarmSetting(ICoreObjectCollection settings, string name)
		{
			// Returns the first setting whose name equals the given name, or null when none
			// matches, including when the collection is empty.
			foreach (ICoreObject setting in settings)
			{
				if (ObjectFrameHelper.GetCoreAttributes(setting).Name == name)
				{
					return setting;
				}
			}
			return null;
		}

		private ISysDiagAlarmSetting GetSettingsBusinessLogic()
		{
			// The setting is looked up by the default id, starting from the environment root
			// object of the PLC's context.
			ICoreObject alarmSetting = GetAlarmSetting(PlcCoreObject.Context.EnvironmentRootObject, Defaults.id);
			ISysDiagAlarmSetting result = null;
			if (alarmSetting != null)
			{
				result = BusinessLogicConnectorHelper.GetBusinessLogic<ISysDiagAlarmSetting>(alarmSetting, "Siemens.Simatic.SystemDiagnosis.GlobalSettings.BusinessLogicFactory");
			}
			return result;
		}
	}
}
