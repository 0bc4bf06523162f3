namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
	using Siemens.Welrator.PlcLanguages.Utilities;
	using Services.Online;
	using Services.TopCommand;
	using BlockLogic;


	/// <summary>
	/// DLC ids for IECPL Frame services
	/// </summary>
	public static class FrameDlcIds
	{
		/// <summary>
		/// DLC Id to retrieve the Undo state
		/// </summary>
		public static readonly DlcId<IUndoState> UndoState = new DlcId<IUndoState>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.UndoState");

		/// <summary>
		/// DLC Id to retrieve ITopCommand
		/// </summary>
		public static readonly DlcId<ITopCommand> TopCommand = new DlcId<ITopCommand>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.TopCommand");

		/// <summary>
		/// DLC Id to retrieve IProjectOptionService
		/// </summary>
		public static readonly DlcId<IProjectOptionService> ProjectOptions = new DlcId<IProjectOptionService>("Siemens.Simatic.Lang.Code.ProjectOptionService");

		/// <summary>
		/// DLC Ids for online services
		/// </summary>
		public static class Online
		{
			/// <summary>
			/// DLC Id to retrieve the online connection factory
			/// </summary>
			public static readonly DlcId<IOnlineConnectionFactory> OnlineConnectionFactory = new DlcId<IOnlineConnectionFactory>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Online.OnlineConnectionFactory");

			/// <summary>
			/// DLC Id to retrieve the monitor tracker factory
			/// </summary>
			public static readonly DlcId<IMonitorTrackerFactory> MonitorTrackerFactory = new DlcId<IMonitorTrackerFactory>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Online.MonitorTrackerFactory");
		}

		/// <summary>
		/// DLC ids for IECPL instruction profile services
		/// </summary>
		public static class InstructionProfile
		{
			/// <summary>
			/// DLC Id to retrieve the IInstructionProfileService
			/// </summary>
			public static readonly DlcId<IInstructionProfileService> Service = new DlcId<IInstructionProfileService>("Siemens.Simatic.PlcLanguages.BlockLogic.InstructionProfileService");
		}
	}
}
