namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Used to identify the help board for the failsafe editor.
	/// </summary>
	internal enum OnlineHelp
	{
		/// <summary>
		/// Help id of an existing select runtime group with options classic or plus.
		/// </summary>
		DefiningRuntimegroupClassic = 1109,

		/// <summary>
		/// Help id of an existing select runtime group variant plus.
		/// </summary>
		DefiningRuntimegroupPlus = 2301,

		/// <summary>
		/// Help id of an existing runtime group settings page variant classic.
		/// </summary>
		RuntimegroupCommunicationClassic = 1120,

		/// <summary>
		/// Help id of an existing runtime group settings page variant plus.
		/// </summary>
		RuntimegroupCommunicationPlus = 2210,

		/// <summary>
		/// Help id of an existing delete runtime group dialog.
		/// </summary>
		DeleteRuntimegroup = 1121,

		/// <summary>
		/// Help id of global FIO status block.
		/// </summary>
		GlobalFIOStatusBlock = 2123,

		/// <summary>
		/// Help id of pre post processing.
		/// </summary>
		PrePostProcessing = 2122,

		/// <summary>
		/// Online help id for compile user manual.
		/// </summary>
		PasswordDialogManual = 1108,

		/// <summary>
		/// The help id of the general editor view.
		/// </summary>
		General = 1100,

		/// <summary>
		/// The help id for the add safety runtimegroup dialog.
		/// </summary>
		AddRuntimegroup = 1101,

		/// <summary>
		/// The help id of the runtimegroup editor view.
		/// </summary>
		Runtimegroup = 1102,

		/// <summary>
		/// The help id of the blocks editor view.
		/// </summary>
		Blocks = 1103,

		/// <summary>
		/// The help id of the protection leaf.
		/// </summary>
		Protection = 1104,

		/// <summary>
		/// The help id of the settings leaf.
		/// </summary>
		Settings = 1105,

		/// <summary>
		/// Help id of define password.
		/// </summary>
		DefinePassword = 1106,

		/// <summary>
		/// Help id of change password.
		/// </summary>
		ChangePassword = 1107,

		/// <summary>
		/// Help id for the udt selection dialog.
		/// </summary>
		Udts = 1008,

		/// <summary>
		/// Login password.
		/// </summary>
		LoginPassword = 1108,

		/// <summary>
		/// Web users.
		/// </summary>
		WebUsers = 1110,

		/// <summary>
		/// Communication leaf part B of <see cref="Blocks"/> leaf.
		/// </summary>
		FCommunications = 1111
	}
}
