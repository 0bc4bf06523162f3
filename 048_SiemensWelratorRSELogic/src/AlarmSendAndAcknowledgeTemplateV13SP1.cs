/*
 * Supplies an alarm template whose alarm class is always the system alarm class chosen by the
 * default acknowledgement flag, with acknowledgement read back from that class. Both setters
 * discard assigned values, and disposal disables events once before the base disposal runs.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;

namespace Siemens.Welrator.Rse.Logic
{
	public class AlarmSendAndAcknowledgeTemplateV13SP1 : AlarmSendAndAcknowledgeTemplate
	{
		private bool disposed;
		public override IAlarmClass AlarmClass
		{
			get
			{
				return GetSystemAlarmClass(Defaults.acknowledgement);
			}
			set
			{
			}
		}

		public override bool Acknowledgement
		{
			get
			{
				IAlarmClass alarmClass = AlarmClass;
				if (alarmClass != null)
				{
					return alarmClass.Acknowledgement;
				}
				// Reached only when no system alarm class is returned; it falls back to the
				// default flag.
				return Defaults.acknowledgement;
			}
			set
			{
			}
		}

		public AlarmSendAndAcknowledgeTemplateV13SP1(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider)
			: base(alarmDefaults, plcCoreObject, serviceProvider)
		{
			// These null checks run only after the base constructor has already received the
			// arguments.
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
			// The disposed flag is set only after base disposal, so events are disabled on the
			// first disposing call only.
			if (!disposed && disposing)
			{
				DisableEvents();
			}
			base.Dispose(disposing);
			disposed = true;
		}
	}
}
