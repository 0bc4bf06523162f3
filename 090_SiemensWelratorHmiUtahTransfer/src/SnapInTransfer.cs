namespace Siemens.Welrator.Hmi.Utah.Transfer
{

	/// <summary>
	/// Enum for application transfer action. It is used to specify which application transfer we want
	/// to perform
	/// </summary>
	public enum AppTransferAction
	{
		/// <summary>
		/// idle state
		/// </summary>
		None = 0,

		/// <summary>
		/// Application backup
		/// </summary>
		Backup = 1,

		/// <summary>
		/// Application restore
		/// </summary>
		Restore = 2,

		/// <summary>
		/// Application transfer options
		/// </summary>
		Options = 3,

		/// <summary>
		/// OS update
		/// </summary>
		OSUpdate = 4,

		/// <summary>
		/// DateTime setting
		/// </summary>
		DateTimeSetting = 5,

		/// <summary>
		/// Startup screen
		/// </summary>
		StartupScreenSetting = 6,

		/// <summary>
		/// Identify Device
		/// </summary>
		IdentifyDevice = 7,

		/// <summary>
		/// Rescue stick
		/// </summary>
		RescueStick = 8,

		/// <summary>
		/// Online Access
		/// </summary>
		OnlineAccess = 9,

		/// <summary>
		/// Remote Connection Status
		/// </summary>
		QueryStatus = 10, 

		/// <summary>
		/// Remote security (service certificate)
		/// </summary>
		RemoteSecurity = 11,

		/// <summary>
		/// Wireless setting
		/// </summary>
		WirelessSetting = 12,

		/// <summary>
		/// VNC Server Setting
		/// </summary>
		VNCServerSetting = 13,

		/// <summary>
		/// NTP Setting
		/// </summary>
		NTPSetting = 14,
		UnBrickDevice
	}

	/// <summary>
	/// Cancel handling
	/// </summary>
	public enum CancelHandling
	{ 
		/// The cancel will not have any
        /// confirmation before cancelling the action
        NoConfirmation = 0,
        /// The cancel will have a second confirmation
        /// message before cancelling the action
        Confirmation = 1,
        /// The cancel will have a second confirmation
        /// message which also shows a warning that
        /// no data will be written to the device when
        /// hitting Cancel
        ConfirmationWarning = 2,
		Direct
    }

    /// <summary>
    /// Handler to continue one of the transfers after a device change was detected.
    /// </summary>
    public delegate void ContinueTransferEventHandler();

	/// <summary>
	/// Backup Output type
	/// </summary>
	public enum OutputType
	{ 
		/// <summary>
		/// Backup is written either as one file or as a folder; File is 0, so an instance left at
		/// its default value means a single file.
		/// </summary>
		File = 0,
		Folder = 1
	}

	/// <summary>
	/// Restore file type
	/// </summary>
	public enum RestoreFileType
	{ 
		/// <summary>
		/// WinCE is 0, so a restore file kind that was never set is read as WinCE rather than
		/// Smart.
		/// </summary>
		WinCE = 0,
		Smart = 1,
		Direct
	}

	/// <summary>
	/// TestResult used for online access
	/// </summary>
	public enum TestResult
	{ 
		/// <summary>
		/// None is 0 and so is the default, meaning no connection test has produced a result yet;
		/// only Success or Fail report an actual outcome.
		/// </summary>
		None = 0,
		/// <summary>
		/// Success and Fail carry fixed numbers, so reordering these members would change what any
		/// stored or compared value means.
		/// </summary>
		Success = 1,
		Fail = 2,
		Result_InitiativeMode,
		Result_SurveillanceMode
	}

}
