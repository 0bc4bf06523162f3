namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Holds the Option dialog box settings for Frames and Forms
	/// appearance.
	/// </summary>
	public class FrameOptions
	{

#region Data members
		/// <summary>
		/// Static, so every FrameOptions instance reads and writes the same layout-reset flag and
		/// slide speed.
		/// </summary>
		private static bool resetLayout = false;
		private static int speedSlide = 200;
		/// <summary>
		/// Per instance, unlike the static fields above.
		/// </summary>
		private bool latestResetValue  = false;
		private bool toolsOptionsActive =false;
#endregion

#region constructors
		public FrameOptions()
		{
		}
#endregion

#region IToolsOptions Members
		/// <summary>
		/// Reset the layout of frames.
		/// </summary>
		public bool ResetLayout
		{
			get 
			{
			    return toolsOptionsActive ? latestResetValue : resetLayout;
			}
			set 
			{
				// While the dialog is open the value is only kept in this instance. Otherwise the
				// shared flag is written directly.
				if (toolsOptionsActive)
				{
                    latestResetValue = value;
				}
				else
				{
					resetLayout = value;
				}
			}
		}

		public int SpeedSlide
		{
			get 
			{
				return FrameOptions.speedSlide;
			}
			set 
			{
				FrameOptions.speedSlide = value;
			}
		}

		public void OnOptionsBegin()
		{
			// Keeps ResetLayout writes in this instance until OK or Cancel.
			latestResetValue = resetLayout;
			toolsOptionsActive = true;
		}

		public void OnOptionsOK()
		{
			toolsOptionsActive = false;
			ResetLayout = latestResetValue;
		}

		public void OnOptionsCancel()
		{
			toolsOptionsActive = false;
		}

		#endregion

	}
}
