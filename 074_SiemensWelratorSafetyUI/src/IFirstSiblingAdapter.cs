/*
 * Holds a settable reference to a sibling property adapter.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFirstSiblingAdapter
	{
		IPropertyAdapter Sibling { get; set; }
	}
}
