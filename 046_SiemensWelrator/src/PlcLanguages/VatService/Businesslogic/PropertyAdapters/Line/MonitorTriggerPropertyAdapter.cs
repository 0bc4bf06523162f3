using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Internal;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
	/// <summary>
	/// Implementation of a PropertyAdapter that accesses the MonitorTrigger
	/// attribute of a line within a VAT.
	/// </summary>
	internal sealed class MonitorTriggerPropertyAdapter : ValueTriggerPropertyAdapterBase
	{
		/// <summary>
		/// Gets the ID of the attribute of the <see cref="VarLinePropertyAdapterBase.Line"/>
		/// that will be accessed by this PropertyAdapter.
		/// </summary>
		public override string AttributeId => "MonitorTrigger";

		/// <summary>
		/// Initializes a new instance of the <see cref="MonitorTriggerPropertyAdapter"/> class.
		/// </summary>
		/// <param name="varLine">The <see cref="IVarLine"/> whose attribute
		/// shall be accessed via this PropertyAdapter.</param>
		public MonitorTriggerPropertyAdapter(IVarLineInternal varLine)
			: base(varLine)
		{
		}

		/// <summary>
		/// Gets a value indicating whether the attribute can only be read.
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				// The line owns the read-only rule for the monitor trigger; the adapter only
				// forwards it.
				return this.Line.IsReadOnlyMonitorTrigger;
			}
		}

		/// <summary>
		/// Gets the attribute ID that should be used to get the default of this PropertyAdapter.
		/// </summary>
		/// <returns>The ID.</returns>
		protected internal override long GetDefaultAttributeId()
		{
			// The default comes from the MonitorTrigger group of VatAttributeStates, so resets
			// fall back to the monitor trigger's own neutral state.
			return VatAttributeStates.MonitorTrigger.Default;
		}
	}
}
