using Siemens.Automation.DomainModel;
using System;

namespace Siemens.Welrator.PlcLanguages.SoftwareBracket
{	
	/// <summary>
	/// Extended interface of <see cref="ISWBracketOfflineOnlineStatus"/> for supporting broadcasting of need to refresh compare state
	/// </summary>
	public interface ISWBracketHostOfflineOnlineStatus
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
