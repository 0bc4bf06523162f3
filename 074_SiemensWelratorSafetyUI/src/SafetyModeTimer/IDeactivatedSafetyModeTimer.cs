using System;

namespace Siemens.Welrator.Safety.UI.SafetyModeTimer
{
	/// <summary>
	/// Interface for deactivated safety mode timer
	/// </summary>
	internal interface IDeactivatedSafetyModeTimer
	{
		/// <summary>
		/// Event handler that should be evaluated by using class
		/// </summary>
		event EventHandler<DeactivatedSafetyModeTimerChangedEventArgs> TimerChangedEventHandler;

		/// <summary>
		/// Restarts the instance
		/// </summary>
		bool RestartTimer();

		/// <summary>
		/// Updates the values of the timer
		/// </summary>
		void UpdateTimerValues();
	}
}
