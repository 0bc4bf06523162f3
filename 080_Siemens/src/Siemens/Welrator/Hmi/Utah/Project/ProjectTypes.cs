using System;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// Whether a project stands on its own (with a project item of its own in a host's tree) or only holds
	/// symbols whose folders hang under the host's nodes.
	/// </summary>
	public enum ProjectTypes
	{
		RegularProject,
		SymbolicProject
	}
}
