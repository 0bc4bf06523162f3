using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor
{
	/// <summary>
	/// Ensures that a TiaOpenDefaultEditorStrategyDlc instance gets a ViewContext during his attachment.
	/// This DLC must be placed itself within a view workingcontext with <see cref="TiaOpenDefaultEditorStrategyDlc"/>.
	/// </summary>
	// ReSharper disable once InconsistentNaming
	internal class TiaOpenDefaultEditorStrategyViewContextInjectionDlc : DlcBase
	{
		protected override IDlc Clone(IWorkingContext workingContext)
		{
			var clonedDlc = new TiaOpenDefaultEditorStrategyViewContextInjectionDlc();
			((IDlc)clonedDlc).Attach(workingContext);
			return clonedDlc;
		}

		/// <summary>
		/// Injects this view context into the strategy DLC before the base attach, so the strategy
		/// can resolve UI support as soon as this DLC is attached.
		/// </summary>
		protected override void Attach()
		{
			var viewDlc = WorkingContext.DlcResolver
				.Get<ITiaOpenDefaultEditorStrategyViewContextInjection>();
			viewDlc.SetContext(WorkingContext);
			base.Attach();
		}
	}
}
