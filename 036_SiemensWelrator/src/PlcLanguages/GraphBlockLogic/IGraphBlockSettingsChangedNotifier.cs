namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using System;

	/// <summary>
	/// Event will be raised for changed settings
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="args">The event arguments.</param>
	public delegate void GraphBlockSettingsChangedNotifierHandler(Object sender, GraphBlockSettingsChangedNotifierEventArgs args);

	/// <summary>
	/// Event handling if settings in other blocks (like subnetwork blocks) chanes and user has to unload it's dependend blocks
	/// </summary>
	public interface IGraphBlockSettingsChangedNotifier
	{
		/// <summary>
		/// Event for changed graph-block settings
		/// </summary>
		event GraphBlockSettingsChangedNotifierHandler BlockSettingsChanged;

		/// <summary>
		/// Event for changed programming language in other subnetwork block (so the plugin can check the validity and program block interface editor as well as quick infos)
		/// </summary>
		event GraphBlockSettingsChangedNotifierHandler SubNetworkLanguageChanged;
	}
}
