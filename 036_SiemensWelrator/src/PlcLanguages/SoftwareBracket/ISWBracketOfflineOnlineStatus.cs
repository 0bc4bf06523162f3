using Siemens.Automation.DomainModel;
using System;

namespace Siemens.Welrator.PlcLanguages.SoftwareBracket
{
	/// <summary>
	/// Interface for querying and event subscribing for the offline online status
	/// </summary>
	public interface ISWBracketOfflineOnlineStatus
	{
		/// <summary>
		/// Indicates current compare state of the software bracket for which the interface is implemented
		/// </summary>
		OnlineCompareState CompareState { get; }

		/// <summary>
		/// raised once the state of the offline online compare has changed
		/// </summary>
		event EventHandler<EventArgs> CompareStateChanged;
	}
}
