using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using DebugService = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugService;
using IDebugDevice = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugDevice;
using DeviceResultArgs = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DeviceResultArgs;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	/// <summary>
	/// Provides helper methods for our detail compare command.
	/// </summary>
	public class OpenDetailCompareHelper : IDisposable
	{
		private const string BlockEditorFrameOpenCompareCommandID = "IECPL.BlockEditorFrame.Compare";
		private const string BlockEditorFrameOpenCompareCommandCheckArgumentName = "checkifopen";
		private const string CommandProcessorID = "Siemens.Automation.CommonServices.CommandProcessor";
		private const string BlockServiceID = "PlcLanguages.BlockLogic.BlockService";
		// for getting online/offline flag (and more for tia) we need to know whether the code is 'running' on the same target.
		private IDebugDevice m_DebugDevice;
		private bool m_IsOnline;
		private bool m_IsPlusDevice;
		// keep it for convenience purposes below
		private readonly IBlockEditorLogic m_EditorLogicBase;

		public OpenDetailCompareHelper(IBlockEditorLogic editorlogicbase)
		{
			m_EditorLogicBase = editorlogicbase;
		}


		public CommandResult Execute()
		{
			// Open block compare view pane.
			if (m_EditorLogicBase.KindOfBlock != BlockKind.OfflineProject
				&& !m_IsOnline)
			{
				// the command is disabled
				return new CommandResult(CommandReturnCodes.Disabled);
			}
			var commandProcessor = m_EditorLogicBase.WorkingContext.DlcManager.Load(CommandProcessorID) as ICommandProcessor;
			if (commandProcessor == null)
			{
				// we're probably running in context of a unit test : the command
				// should not fail because of this reason
				return new CommandResult(CommandReturnCodes.Disabled);
			}

			//store the online block for the Detail Compare command, will be needed later in DetailCompareCommand to avoid reloading the online block again
			//check for Know how protect first of offline Block
			ICoreObject onlineBlock = null;
			var offlineBlockProtected = false;
			if (m_EditorLogicBase.CodeBlock.IsKnowHowProtected)
			{
				offlineBlockProtected = true;
			}

			if (!offlineBlockProtected)
			{
				var offObject = m_EditorLogicBase.CodeBlock.CoreObject;
				var spl = CoreExtensionFacade.Instance.GetCommonService<ISplOnlineService>(offObject);
				onlineBlock = spl.FindOnlineObject(offObject);

				if (onlineBlock != null)
				{
					var onlCodeBlock = ((IBusinessLogicConnector)onlineBlock).GetBusinessLogic(BlockServiceID) as ICodeBlock;
					if (onlCodeBlock != null)
					{
						if (onlCodeBlock.IsKnowHowProtectionActive(false))
						{
							offlineBlockProtected = true;
						}
					}
				}
			}

			if (offlineBlockProtected)
			{
				// Give the User a Feedback, that no PLUS Compare can be done because of known how protection.
				var feedbackService = (IFeedbackService)m_EditorLogicBase.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
				var feedbackContext = feedbackService?.DefaultContext;
				if (feedbackContext != null)
				{
					using (UseMessageBoxTitle<FeedbackResources>(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities.BlockEditorFrameFeedback.TitleIdCannotCompareKnowHowProtectedBlocks, feedbackContext))
					{
						feedbackContext.Log(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities.BlockEditorFrameFeedback.ServiceId, Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities.BlockEditorFrameFeedback.MessageIdCannotCompareKnowHowProtectedBlocks);
					}
				}
				return new CommandResult(CommandReturnCodes.Disabled);
			}

			var command = commandProcessor.CreateCommand(BlockEditorFrameOpenCompareCommandID);
			if (command != null)
			{
				command.WorkingContext = m_EditorLogicBase.WorkingContext;
				if (command.CommandObjects == null)
				{
					command.CommandObjects = new List<object>();
				}

				command.CommandObjects.Add(m_EditorLogicBase.CodeBlock.CoreObject);
				command.CommandObjects.Add(onlineBlock);
				//this command was called after clicking on the compare in detailsview, and not from the "checkifopen" command, so turn the checkifopen flag off
				command.Arguments.Add(BlockEditorFrameOpenCompareCommandCheckArgumentName, false);
				commandProcessor.Execute(command);
			}

			return new CommandResult(CommandReturnCodes.Success);
		}

		public bool UpdateCommandUI(bool considerplusdevice)
		{
			if (m_DebugDevice == null)
			{
				var debug = m_EditorLogicBase.WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.DebugService", false) as DebugService;
				if (debug != null)
				{
					m_DebugDevice = debug.GetDevice(m_EditorLogicBase.CodeBlock.ControllerTarget);
				}
				if (m_DebugDevice != null)
				{
					m_DebugDevice.ConnectionStateChanged += Device_ConnectionStateChanged;
					// update here also prevents forcing the UI to update itself as soon as connection state changes
					m_IsOnline = (m_DebugDevice.ConnectionState == PLInterface.PLDebug.ConnectionState.Connected);
					m_IsPlusDevice = m_DebugDevice.IsPlusDevice;
				}
			}

			if (considerplusdevice && !m_IsPlusDevice)
			{
				return false;
			}

			// do not invoke if this is not the offline version of the block 
			if (m_EditorLogicBase.KindOfBlock != BlockKind.OfflineProject)
			{
				return false;
			}

			// do not invoke if connection is not established to the instance PLCs CPU
			if (!m_IsOnline)
			{
				return false;
			}

			// Find associated online block, do not invoke if online block does not exist
			var offObject = m_EditorLogicBase.CodeBlock.CoreObject;
			var spl = CoreExtensionFacade.Instance.GetCommonService<ISplOnlineService>(offObject);
			var onlineBlock = spl.FindOnlineObject(offObject);
			if (onlineBlock == null)
			{
				// the command is disabled
				return false;
			}

			var onlineCodeBlock = ((IBusinessLogicConnector)onlineBlock).GetBusinessLogic(BlockServiceID) as ICodeBlock;
			if (onlineCodeBlock == null)
			{
				// the command is disabled
				return false;
			}

			return onlineCodeBlock.Language == m_EditorLogicBase.CodeBlock.Language;
		}

		#region Implementation of IDisposable

		/// <exclude />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing && m_DebugDevice != null)
			{
				m_DebugDevice.ConnectionStateChanged -= Device_ConnectionStateChanged;
			}
		}

		#endregion Implementation of IDisposable

		private void Device_ConnectionStateChanged(object sender, DeviceResultArgs args)
		{
			var connectionState = args.ConnectionState;
			m_IsOnline = connectionState == PLInterface.PLDebug.ConnectionState.Connected;
		}

		private IDisposable UseMessageBoxTitle<TResource>(string resourceId, IFeedbackContext feedbackContext)
		{
			var oldTitle = feedbackContext.TitleMultiLanguageString;
			feedbackContext.SetTitle(resourceId, typeof(TResource));
			return OnDispose.Invoke(delegate
			{
				feedbackContext.TitleMultiLanguageString = oldTitle;
			});
		}
	}
}
