/*
 * Handles the open-force-table command for a controller object. Execute resolves the controller's
 * force table through the VAT service functions, asks them to open it as a watch table, and then
 * tells the opened force view to merge forced operands and values. UpdateCommandUI enables the
 * command only when the object is an offline controller whose force table exists and is writable,
 * whose online counterpart is connected, and whose online data reports at least one force.
 * IsCurrentlyExecuted is a static flag that is true only while the open call runs. Execute,
 * GetDescription, GetUndoBehavior and UpdateCommandUI all run CheckCommand first; IsResponsible
 * repeats the same checks inline.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using System;
namespace Siemens.Welrator.PlcLanguages.VatService.Commands {
	internal class CmdOpenForceTable : CommandBase {
		/// <summary>
		/// Helper set supplied by the constructor; used to locate the force table and to send the
		/// open-watch-table command.
		/// </summary>
		private IVatServiceFunctions VatServiceFunctions {
			get;
		}
		/// <summary>
		/// Static, so one value is shared by every instance; it is true only while
		/// SendCommandOpenWatchtable runs inside Execute.
		/// </summary>
		public static bool IsCurrentlyExecuted {
			get;
			private set;
		}
		internal CmdOpenForceTable(IVatService service, IVatServiceFunctions vatServiceFunctions) : base(service) {
			this.VatServiceFunctions = vatServiceFunctions;
		}
		/// <summary>
		/// Returns Ok with nothing done when the first command object is not a core object, the
		/// service is unavailable for it, or no force table is found; returns Executed only after
		/// the table was opened and the merge step ran.
		/// </summary>
		public override Siemens.Automation.CommonServices.CommandResult Execute(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			CmdOpenForceTable.CheckCommand(command);
			Siemens.Automation.CommonServices.CommandResult commandResult = new Siemens.Automation.CommonServices.CommandResult(Siemens.Automation.CommonServices.CommandReturnCodes.Ok);
			if (!(command.CommandObjects[0] is ICoreObject)) {
				return commandResult;
			}
			ICoreObject coreObject = (ICoreObject)command.CommandObjects[0];
			if (!this.Service.IsAvailableFor(coreObject)) {
				return commandResult;
			}
			ICoreObject forceTableCoreObject = this.VatServiceFunctions.GetForceTableCoreObject(coreObject);
			if (forceTableCoreObject == null) {
				return commandResult;
			}
			// The flag is set before the open call and reset in the finally block, so it never
			// stays true after that call throws; the exception still propagates and the merge step
			// is skipped.
			CmdOpenForceTable.IsCurrentlyExecuted = true;
			try {
				this.VatServiceFunctions.SendCommandOpenWatchtable(forceTableCoreObject, command);
			}
			finally {
				CmdOpenForceTable.IsCurrentlyExecuted = false;
			}
			// Looks up the opened var table for the force table, so it only has an effect after
			// the open call above has run.
			this.MergeForcedOperandsAndValues(forceTableCoreObject);
			commandResult.ReturnCode = Siemens.Automation.CommonServices.CommandReturnCodes.Executed;
			return commandResult;
		}
		public override void GetDescription(Siemens.Automation.CommonServices.ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText) {
			CmdOpenForceTable.CheckCommand(command);
			simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionOpenForceTable", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
			detailedDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionOpenForceTable", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
			tooltipText = new Siemens.Automation.Basics.MultiLanguageString("DescriptionOpenForceTable", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
		}
		/// <summary>
		/// Reports None, so this command adds no undo entry.
		/// </summary>
		public override Siemens.Automation.CommonServices.TargetUndoBehavior GetUndoBehavior(Siemens.Automation.CommonServices.ICommand command) {
			CmdOpenForceTable.CheckCommand(command);
			return Siemens.Automation.CommonServices.TargetUndoBehavior.None;
		}
		/// <summary>
		/// A wrong command ID or a null or empty object list throws instead of returning false.
		/// False is returned only when the first object is not a core object of the controller
		/// target data type.
		/// </summary>
		public override bool IsResponsible(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if ("IECPL.VatService.OpenForceTable" != command.CommandID) {
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			if (command.CommandObjects == null || command.CommandObjects.Count == 0) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
			if (command.CommandObjects[0] is ICoreObject) {
				ICoreObject coreObject = (ICoreObject)command.CommandObjects[0];
				if (coreObject.IsTypeOf(ControllerTargetData.FullName)) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Enabled is set to false first and true is returned on every path; any check below that
		/// fails leaves the command disabled, so only an object passing all of them reaches the
		/// line that enables it.
		/// </summary>
		public override bool UpdateCommandUI(Siemens.Automation.CommonServices.ICommand command, Siemens.Automation.CommonServices.ICommandUIUpdate updateUi) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if (updateUi == null) {
				throw new global::System.ArgumentNullException("updateUi");
			}
			CmdOpenForceTable.CheckCommand(command);
			updateUi.Enabled = false;
			if (!(command.CommandObjects[0] is ICoreObject)) {
				return true;
			}
			ICoreObject coreObject = (ICoreObject)command.CommandObjects[0];
			if (!coreObject.IsTypeOf(ControllerTargetData.FullName)) {
				return true;
			}
			if (!this.Service.IsAvailableFor(coreObject)) {
				return true;
			}
			Siemens.Automation.Basics.IWorkingContext workingContext = coreObject.GetWorkingContext();
			if (workingContext == null) {
				return true;
			}
			// The online service comes from a provider loaded by name through the working
			// context's DLC manager; a missing provider or service leaves the command disabled.
			IServiceProvider serviceProvider = workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;
			ISplOnlineService splOnlineService = (ISplOnlineService)((serviceProvider != null) ? serviceProvider.GetService(typeof(ISplOnlineService)) : null);
			if (splOnlineService == null) {
				return true;
			}
			// The command object must be the offline object; if it is already the online object,
			// the command stays disabled.
			if (splOnlineService.IsOnlineObject(coreObject)) {
				return true;
			}
			IVarTable forceTable = this.Service.GetForceTable(coreObject);
			if (forceTable == null) {
				return true;
			}
			if (forceTable.IsReadOnly) {
				return true;
			}
			// Switches to the online counterpart of the controller, which carries the connection
			// state and the online force data checked below.
			ICoreObject coreObject2 = splOnlineService.FindOnlineObject(coreObject);
			if (coreObject2 == null) {
				return true;
			}
			IBusinessLogicConnector businessLogicConnector = coreObject2 as IBusinessLogicConnector;
			if (businessLogicConnector == null) {
				return true;
			}
			if (splOnlineService.GetOnlineState(coreObject2) != TargetOnlineState.Connected) {
				return true;
			}
			IBusinessLogicObject businessLogic = businessLogicConnector.GetBusinessLogic("PlcLanguages.BlockLogic.TisOnlineData");
			if (businessLogic == null) {
				return true;
			}
			IPropertyContainerExtender propertyContainerExtender = businessLogic as IPropertyContainerExtender;
			if (propertyContainerExtender == null) {
				return true;
			}
			// The force count is read through a property adapter on the online business logic and
			// unboxed as int; a count of 0 leaves the command disabled, while a count of 3, for
			// example, enables it.
			IPropertyAdapter propertyAdapter = propertyContainerExtender["Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfForce"];
			if (propertyAdapter == null) {
				return true;
			}
			if ((int)((object)propertyAdapter.PropertyValue) > 0) {
				updateUi.Enabled = true;
			}
			return true;
		}
		/// <summary>
		/// Shared guard: a null command throws ArgumentNullException, and a different command ID or
		/// a null or empty object list throws VatServiceInvalidOperationException, so callers may
		/// index CommandObjects[0] afterwards.
		/// </summary>
		private static void CheckCommand(Siemens.Automation.CommonServices.ICommand command) {
			if (command == null) {
				throw new global::System.ArgumentNullException("command");
			}
			if ("IECPL.VatService.OpenForceTable" != command.CommandID) {
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			if (command.CommandObjects == null || command.CommandObjects.Count == 0) {
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
		}
		/// <summary>
		/// Finds the opened table for the force table object and asks its view to merge only when
		/// the table is a force extension and its view is a force view; in any other case the call
		/// does nothing.
		/// </summary>
		private void MergeForcedOperandsAndValues(ICoreObject forceTable) {
			VarTableForceExtension varTableForceExtension = this.Service.GetOpenedVarTable(forceTable) as VarTableForceExtension;
			if (varTableForceExtension != null) {
				Siemens.Welrator.PlcLanguages.VatService.Views.IVarTableForceView varTableForceView = varTableForceExtension.VarTableView as Siemens.Welrator.PlcLanguages.VatService.Views.IVarTableForceView;
				if (varTableForceView != null) {
					varTableForceView.MergeForcedOperandsAndValues();
				}
			}
		}
	}
}
