/*
 * Supplies an instance collector whose search always yields an empty sequence, so callers get no
 * selectable instances while still passing caller, callee and required type to the base.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	/// <summary>
	/// Defines a collector that never finds any instances.
	/// </summary>
	internal class EmptyInstanceCollector : InstanceCollector
	{
		public EmptyInstanceCollector(ICoreObject caller, ICoreObject callee, ICoreObject requiredType)
			: base(caller, callee, requiredType)
		{
		}

		public override IEnumerable<ISelectableInstance> FindInstances()
		{
			return Enumerable.Empty<ISelectableInstance>();
		}
	}
}
