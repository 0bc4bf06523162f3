namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Which help an object offers under the mouse.
	/// </summary>
	public enum HelpSupportType
	{
		AbsoluteHelp,
		CONTEXTUAL_SUPPORT_ONLY,
		ClueManager,
		HelpKeySupport,
		HelpText,
		Id,
		Manual,
		Object,
		Server,
		ToolTipSupport,
		WPL
	}
}
