/*
 * Sends each log message to the change-log formatter registered for its category. The constructor
 * builds one formatter per supported category and gives each the same CPU and services. Publish
 * looks up the message's category and calls that formatter's ApplyFormat; the string it returns is
 * not kept here. Categories with no entry, such as the Undefined message that
 * Logger.DefaultInitialization writes, are ignored without error.
 */
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.Log.Formatter;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ChangeHistory;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.Log.Handler
{
	public class TiaChangelogHandler : BaseLogHandler, ITiaChangelogHandler
	{
		/// <summary>
		/// Fixed after construction. The keys are Compile, Download, SettingsChange, SettingsState,
		/// Upload and SerialNumber, and SettingsState is handled by the F-activation formatter.
		/// </summary>
		private IDictionary<Category, ILogFormatter<ILogMessage>> LogFormatter
		{
			get;
		}

		public TiaChangelogHandler(IUnspecificCpu cpu, IFailsafeObjectFactory failsafeObjectFactory, ILogCreator logCreator, ILogListProvider logListProvider, IFailsafeLogService failsafeLogService, IFailsafeReleaseManagementService releaseManagementService, ISafetyGlobalSettings globalSettings)
		{
			this.LogFormatter = new Dictionary<Category, ILogFormatter<ILogMessage>>
			{
				{
					Category.Compile,
					new CompileLogFormatter(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
				},
				{
					Category.Download,
					new DownloadLogFormatter(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
				},
				{
					Category.SettingsChange,
					new SettingsLogFormatter(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
				},
				{
					Category.SettingsState,
					new FActivationLogFormatter(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
				},
				{
					Category.Upload,
					new UploadLogFormatter(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
				},
				{
					Category.SerialNumber,
					new SerialNumberLogFormatter(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
				}
			};
		}

		/// <summary>
		/// A null message is rejected before its category is read.
		/// </summary>
		public override void Publish(ILogMessage logMessage)
		{
			if (logMessage == null)
			{
				throw new ArgumentNullException("logMessage");
			}
			// ContainsKey guards the indexer, which would throw KeyNotFoundException for a
			// category with no formatter.
			if (this.LogFormatter.ContainsKey(logMessage.Category))
			{
				this.LogFormatter[logMessage.Category].ApplyFormat(logMessage);
			}
		}
	}
}
