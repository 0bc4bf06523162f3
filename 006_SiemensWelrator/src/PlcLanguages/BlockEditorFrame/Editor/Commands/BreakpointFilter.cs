/*
 * For exactly one selected breakpoint, shows a trigger condition dialog, applies the confirmed
 * condition to that breakpoint and reselects it in the view.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class BreakpointFilter : BreakpointCommandBase
	{
		#region structure

		public static readonly string CommandID = "IECPL.LanguageFrame.BreakpointFilter";
		private static readonly string IconID = "ICO_IECPL_EditCallCondition";

		public delegate ITriggerConditionDialogSupport TriggerConditionDialogEventHandler();

		/// <summary>
		/// When subscribed, the handler supplies the dialog support in place of the online manager;
		/// with several handlers, only the last one's return value is used.
		/// </summary>
		public event TriggerConditionDialogEventHandler TriggerConditionDialogEvent;

		/// <summary>
		/// Takes the first child of the view's control; indexing throws if that control has no
		/// children.
		/// </summary>
		private Control BreakpointListControl
		{
			get
			{
				return this.ActualBreakpointLogic.View.Control.Controls[0];
			}
		}

		#endregion

		#region constructor

		public BreakpointFilter(IBreakpointLogic breakpointLogic)
			: base(breakpointLogic, CommandID, IconID)
		{
		}

		#endregion

		#region protected methods

		/// <summary>
		/// Active only when the service supports trigger conditions and the selection, taken from
		/// the command objects or else from the logic, holds exactly one item.
		/// </summary>
		protected override bool IsActive(ICommand command)
		{
			return this.BreakpointService.IsTriggerConditionSupported && this.GetSelectedBreakpoints(command) != null && this.GetSelectedBreakpoints(command).Count == 1;
		}

		protected override IBreakpointResult DoExecute(ICommand command)
		{
			IBreakpointListItem breakpointListItem = this.GetBreakpointListItem(command);

			if (breakpointListItem != null)
			{
				ITriggerConditionDialogSupport conditionDialogSupport;
				if (this.TriggerConditionDialogEvent != null)
				{
					conditionDialogSupport = this.TriggerConditionDialogEvent();
				}
				else
				{
					var onlineManager = ((ILanguageServiceProvider)this.ActualBreakpointLogic.View.BlockEditorControlBase.LanguageServiceContainer).GetLanguageService<IOnlineManager>();
					conditionDialogSupport = onlineManager?.TriggerConditionDialogSupport;
				}

				// Without dialog support, the method returns before showing the dialog and before
				// reselecting the breakpoint.
				if (conditionDialogSupport == null)
				{
					return null;
				}

				IBreakPoint breakpoint = breakpointListItem.Breakpoint;
				TriggerConditionDialogResult result;
				// The result is applied only when the dialog reports true; the breakpoint is
				// reselected either way.
				if (conditionDialogSupport.ShowBreakpointDialog(breakpoint.TriggerCondition, out result))
				{
					conditionDialogSupport.ApplyResult(breakpoint, result);
				}
				this.ActualBreakpointLogic.View.SelectBreakpoint(breakpointListItem, false);
			}

			// Always null, so the base class logs no feedback and the service processes no result.
			return null;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Null unless exactly one item is selected, which matches the IsActive condition.
		/// </summary>
		private IBreakpointListItem GetBreakpointListItem(ICommand command)
		{
			IList<IBreakpointListItem> list = this.GetSelectedBreakpoints(command);
			if (list != null && list.Count == 1)
			{
				return list[0];
			}
			return null;
		}

		#endregion
	}
}
