/*
 * Configures an alarm send-and-acknowledge template whose alarm class and acknowledgement setting
 * are derived rather than stored. Acknowledgement always comes from the defaults object, and
 * AlarmClass is looked up from it whenever the PLC object exists and is not deleted. Both setters
 * ignore assigned values. Dispose detaches events once before handing off to the base disposal.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic
{	
	public class AlarmSendAndAcknowledgeTemplateV12 : AlarmSendAndAcknowledgeTemplate
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public AlarmSendAndAcknowledgeTemplateV12(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, System.IServiceProvider serviceProvider, IRseSettingsProxy settingsProxy)
			: base(alarmDefaults, plcCoreObject, serviceProvider, settingsProxy)
		{
			// These checks run after the base constructor has already received the arguments.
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
			if (settingsProxy == null)
			{
				throw new ArgumentNullException("settingsProxy");
			}
		}

		public AlarmSendAndAcknowledgeTemplateV12(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, System.IServiceProvider serviceProvider)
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


		#region Overrides of AlarmMessageTemplate
		public override IAlarmClass AlarmClass
		{
			get
			{
				IAlarmClass alarmClass = null;
				// A null or deleted PLC object yields a null alarm class instead of a lookup.
				if ((PlcCoreObject != null) && !PlcCoreObject.IsDeleted)
				{
					alarmClass = GetSystemAlarmClass(Acknowledgement);
				}
				return alarmClass;
			}
			// Assignments are discarded; the value is always derived from Acknowledgement on read.
			set
			{
			}
		}

		public override bool Acknowledgement
		{
			get
			{
				// Reads the defaults object on every access, so changes to it show up here; the
				// setter below discards assigned values.
				return Defaults.acknowledgement;
			}
			set
			{
			}
		}
		#endregion

		#region IDispose
		/// <summary>
		/// base.Dispose() calls this method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Events are detached only on the first explicit disposal; finalizer-path calls and
			// repeat calls skip DisableEvents.
			if (!disposed)
			{
				if (disposing)
				{
				    DisableEvents();
				}
			}
			// The base disposal runs on every call, and the flag is set only after it returns.
			base.Dispose(disposing);
			disposed = true;
		}
        #endregion IDispose

		private bool disposed;
	}
}
