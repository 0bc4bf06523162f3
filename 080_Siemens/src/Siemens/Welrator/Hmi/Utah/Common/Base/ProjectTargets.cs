namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What a project or context is opened for.
	/// </summary>
	public enum ProjectTargets
	{
		None = 0,
		Engineering,
		Runtime,
		RunTiMe = Runtime,
		Simulation,
		Planning,
		Embedded,
		CompactTarget,
		StandardTarget,
		NortaVel,
		S7P,
		HMI,
		Device,
		Project,
		MainHmiProject,
		Active,
		Complete,
		All
	}
}
