namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The help service: objects (controls, tool bar items) are registered with their help
	/// keywords and tool tip, or as suppliers of their own help, and unregistered when they go.
	/// </summary>
	public interface IHmiHelp
	{
		void RegisterHelp(object obj);
		void RegisterHelp(object obj, string helpKeywords, object toolTipText);
		void RegisterHelp(object obj, string helpKeywords, object toolTipText, string helpFile);
		void RegisterHelp(object obj, string helpKeywords, object toolTipText, string helpFile, bool bAutoRegister);
		void RegisterHelpInterface(object obj);
		void RegisterHelpInterface(object interfaceSupporter, object eventSource);
		void RegisterHelpInterface(object interfaceSupporter, object eventSource, HelpKeyModes F1Mode);
		void RegisterHelpInterface(object interfaceSupporter, object eventSource, HelpKeyModes F1Mode, bool bAutoRegister);
		void UnregisterHelp(object obj);
	}
}
