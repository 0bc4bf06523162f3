using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
namespace Siemens.Welrator.PlcLanguages.PLCrossRef;

/// <summary>
/// The collection of the call-path view of the dependency structure: a dependency collection
/// whose filter asks for call paths (levels limited, instance DBs left out).
/// </summary>
internal class CallPathCollection : DependencyCollection
{
	internal CallPathCollection(DependencyFactory dependencyFactory, DependencyTreeItem parent,
		ICoreObject block, string policy, IWorkingContext workingContext,
		IDomainGridObjectCollectionContext gridCollection, DependencyStructureFilter filter) :
		base(dependencyFactory, parent, block, policy, workingContext, gridCollection, filter)
	{
	}
}
