/*
 * Ties the dependency structure control to the cross-reference view base, passing it a fixed
 * view-options path string.
 */
using Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	internal sealed class DependencyStructureView : CrossRefView<DependencyStructureControl>
	{
		public DependencyStructureView()
			: base("PlcLanguages/PLCrossRef/DependencyStructure/ViewOptions/")
		{
		}
	}
}
