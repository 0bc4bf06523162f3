/*
 * Presents two calculation contexts as one, forwarding every calculation member to the enabled
 * context until Disable is called and to the disabled one after that. Forwarding happens on every
 * read. So any CalculationContext chain that has this object as a parent sees its Sum change once
 * this object is disabled.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class DisableableCalculationContext : IDisableableCalculationContext, ICalculationContext, IDisableableElement
	{
		public ICalculationContext EnabledCalculationContext { get; }

		public ICalculationContext DisabledCalculationContext { get; }

		public bool IsEnabled { get; private set; }

		public ICalculationContext ActiveContext
		{
			// Chosen on each access, not cached, so disabling takes effect at once for every
			// forwarded member.
			get
			{
				if (!IsEnabled)
				{
					return DisabledCalculationContext;
				}
				return EnabledCalculationContext;
			}
		}

		public GlobalContextDirectionType DirectionType => ActiveContext.DirectionType;

		public ICalculationContext Parent => ActiveContext.Parent;

		public bool HasParent => ActiveContext.HasParent;

		public IEnumerable<ICalculationContext> Contexts => ActiveContext.Contexts;

		public string Debug => ActiveContext.Debug;

		public long Value => ActiveContext.Value;

		public long Sum => ActiveContext.Sum;

		public DisableableCalculationContext(ICalculationContext enabledCalculationContext, ICalculationContext disabledCalculationContext)
		{
			EnabledCalculationContext = enabledCalculationContext;
			DisabledCalculationContext = disabledCalculationContext;
			IsEnabled = true;
		}

		/// <summary>
		/// Irreversible: no member here sets IsEnabled back to true.
		/// </summary>
		public void Disable()
		{
			IsEnabled = false;
		}
	}
}
