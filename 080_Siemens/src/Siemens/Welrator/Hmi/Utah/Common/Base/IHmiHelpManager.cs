namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The help provider of the HMI: whether its tool tip has the focus.
	/// </summary>
	public interface IHmiHelpManager
	{
		bool IsToolTipFocused { get; }
	}
}
