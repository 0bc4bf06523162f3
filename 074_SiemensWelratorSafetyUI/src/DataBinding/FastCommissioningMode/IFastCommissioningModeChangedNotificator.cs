using System;

namespace Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode
{
	/// <summary>
	/// Provides the capability to act if the fast commissioning mode change is invoked.
	/// </summary>
	internal interface IFastCommissioningModeChangedNotificator
	{
		/// <summary>
		/// Event indicating change of fast commissioning mode via command invokation.
		/// </summary>
		event EventHandler FastCommissioningModeChanged;

		/// <summary>
		/// Indicates if fast commissioning mode is currently enabled.
		/// </summary>
		bool FastCommissioningEnabled { get; }

		/// <summary>
		/// Invokes setting change of fast commissioning mode as command if possible.
		/// </summary>
		void Invoke();
	}
}
