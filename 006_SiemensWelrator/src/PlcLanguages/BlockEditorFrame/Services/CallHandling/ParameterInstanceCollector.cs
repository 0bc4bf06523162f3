using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	/// <summary>
	/// Defines which instances are found for parameter instance calls.
	/// </summary>
	internal class ParameterInstanceCollector : InstanceCollector
	{
		public ParameterInstanceCollector(ICoreObject caller, ICoreObject callee, ICoreObject requiredType)
			: base(caller, callee, requiredType)
		{
		}

		public override IEnumerable<ISelectableInstance> FindInstances()
		{
			return FindAllParameterInstances();
		}

		/// <summary>
		/// If you change the method, you may have to change FindAllInstances()
		/// of <see cref="Siemens.Welrator.PlcLanguages.TypeEditorFrame.Services.LibraryInstanceCollector"/>, too!
		/// </summary>
		/// <returns>the found parameter instances</returns>
		private IEnumerable<ISelectableInstance> FindAllParameterInstances()
		{

			var unit = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Caller) as ICodeBlock;
			if (unit == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			// Parameter instances come from the InOut section: the members whose type is the callee,
			// else the required type, compared by name without quotes as MultiInstanceCollector does.
			var input = MemberViewUtils.GetBlockInterfaceSection(unit, Section.InOut);
			if (input == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			if (input.Children == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			string calleeName = (Callee != null ? (IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Callee) as ICodeBlock)?.Name : RequiredType?.GetAttributeSet<ICoreAttributes>().Name) ?? string.Empty;
			// Select is deferred, so a new selection object is created for each member on every
			// enumeration.
			return input.Children.Where(member => calleeName != string.Empty && member.TypeData?.DisplayName.Replace("\"", string.Empty) == calleeName)
				.Select(member => new SelectableSimpleInstance(member.Name));
		}
	}
}
