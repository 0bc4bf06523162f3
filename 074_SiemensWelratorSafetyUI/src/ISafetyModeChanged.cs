/*
 * Raises SafetyModeChanged with arguments describing the safety mode change.
 */
using System;

namespace Siemens.Welrator.Safety.UI
{
	public interface ISafetyModeChanged
	{
		event EventHandler<SafetyModeChangedEventArgs> SafetyModeChanged;
	}
}
