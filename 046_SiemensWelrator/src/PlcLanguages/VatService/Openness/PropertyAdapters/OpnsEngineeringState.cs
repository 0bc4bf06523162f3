/*
 * Default IEngineeringStateOpns implementation, created by ContextExportHandler's parameterless
 * constructor; it checks the working context and delegates to
 * OpnsStaticHelper.GetEngineeringState, while other providers can be passed through the
 * interface-typed constructor instead.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.Element.ObjectModel;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Automation.Openness.State;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.Impl;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters {
	/// <summary>
	/// Provider for engineering logic
	/// </summary>
	public class OpnsEngineeringState : IEngineeringStateOpns {
		/// <see cref="M:Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces.IEngineeringStateOpns.GetEngineeringState(IWorkingContext)" />
		IEngineeringState IEngineeringStateOpns.GetEngineeringState(IWorkingContext context) {
			// Explicit interface implementation, callable only through an IEngineeringStateOpns
			// reference; a null context fails here rather than inside the helper.
			if (context == null) {
				throw new ArgumentNullException("context");
			}

			return OpnsStaticHelper.GetEngineeringState(context);
		}
	}
}
