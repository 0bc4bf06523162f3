using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI
{
	/// <summary>
	/// Tool tip support class for the udas editor.
	/// </summary>
	internal sealed class UdasToolTipSupport : IToolTipSupport
	{
		public UdasToolTipSupport(UdaUiContext uiContext)
		{
			UiContext = uiContext;
		}

		/// <summary>
		/// The context of the attributes whose cells get the tool tips.
		/// </summary>
		public UdaUiContext UiContext { get; }
	}
}
