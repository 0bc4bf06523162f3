namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.BusinessLogic;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using Siemens.Welrator.PlcLanguages.Utilities;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
	using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Command target for Open
	/// </summary>
	internal class EditCommandTarget : CommandTargetBase, IServiceProvider
	{
		#region Fields

		private readonly IEditorStarter m_EditorStarter;
		private readonly IViewWorkingContextProvider m_ViewWorkingContextProvider;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="editorStarter">Instance of editor starter</param>
		/// <param name="viewWorkingContextProvider">ViewWorkingContextProvider</param>
		internal EditCommandTarget(IEditorStarter editorStarter, IViewWorkingContextProvider viewWorkingContextProvider)
		{
			m_EditorStarter = editorStarter;
			m_ViewWorkingContextProvider = viewWorkingContextProvider;
		}

		#endregion

		#region Public members

		#region Overrides of CommandTargetBase

		/// <summary>
		/// Checks whether the GUI for the specified command must be enabled or not
		/// </summary>
		/// <param name="command">Command for which to update the gui</param>
		/// <param name="updateUi">Object to update command gui</param>
		/// <returns>true, if the responsibility for the command is at this command target, otherwise false.</returns>
		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			// Editing is disabled unless the project state helper approves the command; the
			// command is still claimed, so no other target handles it.
			if (!ProjectStateHelper.IsCommandInReadonlyProject(command))
			{
				updateUi.Enabled = false;
				return true;
			}

			IEnumerable<ICoreObject> coreObjects = GetCoreObjectsFromCommand(command);

			// Enabled as soon as at least one command object resolves to a core object.
			updateUi.Enabled = coreObjects.Any();
			return true;
		}

		/// <summary>
		/// Execute a command
		/// </summary>
		/// <param name="command">Command to execute</param>
		/// <returns>An instance of <see cref="CommandResult"/></returns>
		public override CommandResult Execute(ICommand command)
		{
			// Only the first command object is license checked; a failed check stops the command
			// before any editor opens.
			var checkLicenseForUnifiedCodeBlockResult = CheckLicenseForOpenness(command.CommandObjects[0]);

			if (checkLicenseForUnifiedCodeBlockResult.ReturnCode == CommandReturnCodes.Recoverable)
			{
				return checkLicenseForUnifiedCodeBlockResult;
			}

			if (!ProjectStateHelper.IsCommandInReadonlyProject(command))
			{
				return new CommandResult(CommandReturnCodes.SorryNotAuthorized);
			}

			IEnumerable<ICoreObject> coreObjects = GetCoreObjectsFromCommand(command);

			var commandTrigger = new CommandEditorTrigger(command.CommandID, command.CommandObjects);
			// Editors open in order, and the first failure returns ErrorRollback, leaving any
			// editors already opened in place.
			foreach (var coreObject in coreObjects)
			{
				var viewWorkingContext = m_ViewWorkingContextProvider.GetViewWorkingContext(coreObject);
				var openCodeBlockContext = new OpenEditorContext(coreObject, viewWorkingContext, command.Arguments, commandTrigger);
				OpenEditorResult result = m_EditorStarter.OpenEditor(openCodeBlockContext);
				if (!result)
				{
					return ErrorRollback;
				}
			}

			return Handled;
		}

		/// <summary>
		/// The license check applies only in openness mode and only for optimized, standard and
		/// technological data blocks; every other case returns a default result and the command
		/// goes on.
		/// </summary>
		private CommandResult CheckLicenseForOpenness(object commandObject)
		{
			var result = new CommandResult();

			var businessObject = commandObject as IIECPLObject;
			if (businessObject == null)
			{
				return result;
			}

			if (businessObject.Blocktype != BlockClass.Optimized && businessObject.Blocktype != BlockClass.Standard && businessObject.Blocktype != BlockClass.TechnologicalData)
			{
				return result;
			}

			IWorkingContext workingContext = m_ViewWorkingContextProvider.GetViewWorkingContext(businessObject.CoreObject);
			if (!OpnsStaticHelper.IsOpennessModeActive(workingContext))
			{
				return result;
			}

			try
			{
				OpnsStaticHelper.CheckStep7License(businessObject.CoreObject);
			}
			catch (RecoverableException exception)
			{
				result.ReturnCode = CommandReturnCodes.Recoverable;
				result.Exception = exception;
				return result;
			}

			return result;
		}

		/// <summary>
		/// Gets an service instance.
		/// </summary>
		/// <param name="serviceType">Service type</param>
		/// <returns>An object that implements the service.</returns>
		public object GetService(Type serviceType)
		{
			// Gives the access control framework the View operation to check before the command
			// runs.
			if (serviceType == typeof(IAcpMappingProvider))
			{
				return AcpMappingProviderFactory.Create(GetAcpOperationInfo);
			}
			return null;
		}

		private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
		{
			// Only the first command object is checked, even when several are opened.
			ICoreObject coreObject = GetCoreObjectFromCommandObject(command.CommandObjects[0]);
			AcpRootObject acpRootObject = AcpRootObjectHelper.GetFromDomainObject(coreObject);
			var operation = new AcpOperation("View", null);
			yield return new AcpOperationInfo(acpRootObject, operation);
		}

		#endregion

		#endregion Public members

		#region Helper functions

		/// <summary>
		/// Get core objects from command
		/// </summary>
		/// <param name="command">Command containing a collection of objects</param>
		/// <returns>Collection of core objects</returns>
		private static IEnumerable<ICoreObject> GetCoreObjectsFromCommand(ICommand command)
		{
			// Objects that do not resolve are dropped, so an empty command gives an empty list.
			IList<ICoreObject> coreObjects = new List<ICoreObject>();

			foreach (object commandObject in command.CommandObjects)
			{
				ICoreObject coreObject = GetCoreObjectFromCommandObject(commandObject);
				if (coreObject != null)
				{
					coreObjects.Add(coreObject);
				}
			}

			return coreObjects;
		}

		/// <summary>
		/// Get core object from command
		/// </summary>
		/// <param name="commandObject">Object in a comand</param>
		/// <returns>Core object</returns>
		private static ICoreObject GetCoreObjectFromCommandObject(object commandObject)
		{
			// The order of checks matters: a block wrapper is preferred, then a direct core
			// object, then a service lookup; null when none of them applies.
			var block = commandObject as IBlock;
			if (block != null)
			{
				return block.CoreObject;
			}

			var coreObject = commandObject as ICoreObject;
			if (coreObject != null)
			{
				return coreObject;
			}

			var serviceProvider = commandObject as IServiceProvider;
			if (serviceProvider != null)
			{
				var serviceCoreObject = serviceProvider.GetService<ICoreObject>();
				if (serviceCoreObject != null)
				{
					return serviceCoreObject;
				}
			}

			return null;
		}
		#endregion
	}
}
