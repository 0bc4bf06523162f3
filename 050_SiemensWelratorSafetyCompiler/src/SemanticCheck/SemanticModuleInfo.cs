/*
 * Tracks one module for the semantic check. It keeps the list of Runtimegroups using the module,
 * starting with the one given at construction, takes DriverIdbName from the module's
 * StoredOriginalIdbName, and holds a used flag that can be changed later.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class SemanticModuleInfo
	{
		public SemanticModuleInfo( IFModule module, IFRuntimegroup rtg, bool isModuleUsed)
		{
			RuntimegroupModuleUsages = new List<IFRuntimegroup> { rtg };
			DriverIdbName = module.StoredOriginalIdbName;
			IsModuleUsed = isModuleUsed;
		}
		public List<IFRuntimegroup> RuntimegroupModuleUsages { get; }
		public string DriverIdbName { get; }
		public bool IsModuleUsed { get; set; }
	}
}
