using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.BL;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Definitions;
using Siemens.Welrator.Lang.BlockInterface.Std;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Debug.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataAccess;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IJob = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IJob;
using TriggerEvent = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
	internal static class MonitoringExtensions
	{
		const string s_GoOnlineCommandId = "Application.GoOnline";

		/// <summary>
		/// Appends the data address to the monitoring job; the debug value it gets back shows its
		/// value in the value's default format.
		/// </summary>
		public static AppendJobResult AppendAndFormat(IDebugMonitorJob monitorJob, IDebugDataAddress dataAddress, out IDebugValue debugValue)
		{
			AppendJobResult result = monitorJob.Append(dataAddress, out debugValue);
			if (result == AppendJobResult.Success && debugValue != null)
			{
				debugValue.OutputFormat = debugValue.DefaultFormat;
			}
			return result;
		}

		/// <summary>
		/// intervallTime is passed unchanged as the cyclic trigger interval.
		/// </summary>
		public static IDebugMonitorJob CreateMonitorJob(this IDebugDevice debugDevice, int intervallTime)
		{
			IDebugMonitorJob monitorJob = (IDebugMonitorJob)debugDevice.CreateJob(JobType.Monitor);

			// Plus devices get no optimization and trigger on the main cyclic part; other devices
			// use OnRequest2 optimization and trigger on all cyclic interrupt OBs.
			if (debugDevice.IsPlusDevice)
			{
				monitorJob.OptimizeLevel = MonitoringOptimizationLevel.Disabled;
				monitorJob.Trigger.Event = TriggerEvent.CyclicActivityMainPartAll;
			}
			else
			{
				monitorJob.OptimizeLevel = MonitoringOptimizationLevel.OnRequest2;
				monitorJob.Trigger.Event = TriggerEvent.CyclicInterruptAllOB;
			}

			// Set after the event so the cyclic mode applies to whichever event was chosen above.
			monitorJob.Trigger.SetMode(TriggerMode.Cyclic, intervallTime);

			return monitorJob;
		}

		/// <summary>
		/// True when the last download is newer than the last structure change, meaning the block
		/// on the controller may differ from the opened one.
		/// </summary>
		public static bool OverwrittenOnPLC(this IDeclaration decl)
		{
			IIECPLTimeStamps timeStamps = decl.BlockTimestamps;
			return timeStamps.StructureModified < timeStamps.LastDownload;
		}

		public static void LogStructureModifiedOnPLCError(this IDeclaration decl)
		{
			IFeedbackService feedback = WorkingContextExtensionFacade.Instance.GetCommonService<IFeedbackService>(decl.WorkingContext);
			IFeedbackContext context = feedback.DefaultContext;
			MultiLanguageString text = Utilities.GetFeedbackString(Definitions.Feedback.MsgMonitoring_StoppedBySignature, decl.Name);

			// Logged as an error with the declaration name and flushed right away so it is shown
			// without waiting for a later flush.
			IMessageCell cell = context.LogDirect(MessageClass.Error, 0, 0, text, null, true);
			context.FlushDelayed(cell);
		}

		/// <summary>
		/// The online partner of the offline object, with its state left as it is; created where it
		/// is missing and the caller asks for it.
		/// </summary>
		public static ICoreObject GetOnlineObject(this ISplOnlineService onlineService, ICoreObject offlineObject, bool createIfNotExist = false)
		{
			return onlineService.GetOnlineObject(offlineObject, false, createIfNotExist ? Siemens.Automation.DomainServices.OnlineCreateMode.CreateIfNotOnline : Siemens.Automation.DomainServices.OnlineCreateMode.NormalOnlineMode);
		}

		/// <summary>
		/// Executes the 'GoOnline' command.
		/// </summary>
		/// <param name="onlineService">Execute the command with this OnlineService</param>
		/// <param name="target">Device item or LocalSession to go online to.</param>
		/// <param name="viewWorkingContext">Execute the command using this WorkingContext.</param>
		/// <returns>Returns true if the online connection has been successfully established</returns>
		public static bool ExecuteGoOnlineCommand(this ISplOnlineService onlineService, ICoreObject target, IWorkingContext viewWorkingContext)
		{
			ICommandProcessor commandProcessor = (ICommandProcessor)target.GetCommonService<ICommandProcessor>();

			// The command runs on the target only, but in the view's working context set below.
			ICommand connectCommand = commandProcessor.CreateCommand(MonitoringExtensions.s_GoOnlineCommandId, new List<ICoreObject> { target });
			connectCommand.WorkingContext = viewWorkingContext;

			connectCommand = commandProcessor.Execute(connectCommand);

			// Also check OnlineState - the command might return "ok" without having established a connection
			if (GoOnlineSucceeded(connectCommand) &&
				TargetOnlineState.ConnectedWithConflict != onlineService.GetOnlineState(target) &&
				TargetOnlineState.ConflictExists != onlineService.GetOnlineState(target))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Success needs both an OK return code and the exact return value "GoOnlineOK".
		/// </summary>
		private static bool GoOnlineSucceeded(ICommand command)
		{
			if (command.CommandResult.ReturnCode == CommandReturnCodes.OK)
				return command.CommandResult.ReturnValue.Equals("GoOnlineOK");

			return false;
		}

		public static bool IsValid(this IDeclaration decl)
		{
			return ModelHelper.IsValidObject(decl.CoreObject);
		}

		/// <summary>
		/// Blocks from a reference project are not monitored.
		/// </summary>
		public static bool ProjectSupportsMonitoring(this IDeclaration decl)
		{
			return !ProjectStateHelper.IsFromReferenceProject(decl.CoreObject);
		}
	}
}
