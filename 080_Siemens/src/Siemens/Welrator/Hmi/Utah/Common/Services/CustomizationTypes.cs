namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Where a customization setting is kept: per user, machine, application, workspace, HMI
	/// device type, tool box and the like.
	/// </summary>
	public enum CustomizationTypes
	{
		Application,
		CACHED,
		CType,
		CurrentSystem,
		General,
		Hmi,
		Local,
		Machine,
		MachineFolder,
		Misc,
		NamedConnectionPIdDependent,
		OtherCustomization,
		ProductSpecific,
		Roaming,
		ToolBox,
		User,
		UserCfg,
		UserFolder,
		UserIndependentSetting,
		Workspace,
		CACHED_CUSTOMIZATION
	}
}
