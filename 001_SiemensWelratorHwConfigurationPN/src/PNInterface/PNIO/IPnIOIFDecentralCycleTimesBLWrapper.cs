using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	/// Cycle and update time members shared by the device wrapper and each IO connector wrapper.
	/// Update time and watchdog factor depend on each other: the list of watchdog factors is
	/// derived from the update time, so change the update time first and then read the factors.
	/// </summary>
	internal interface IPnIOIFDecentralCycleTimesBLWrapper
	{
		/// <summary>
		///     Gets the controller submodule.
		/// </summary>
		/// <value>
		///     The controller submodule.
		/// </value>
		IConfigBase ControllerSubmodule { get; }

		/// <summary>
		///     Gets or sets the update time mode.
		/// </summary>
		/// <value>
		///     The update time mode.
		/// </value>
		PnUpdateTimeMode UpdateTimeMode { get; set; }

		/// <summary>
		///     Gets the update time.
		/// </summary>
		/// <value>
		///     The update time.
		/// </value>
		float UpdateTime { get; }

		/// <summary>
		///     Gets the watchdog time.
		/// </summary>
		/// <value>
		///     The watchdog time.
		/// </value>
		float WatchdogTime { get; }

		/// <summary>
		///     Gets the watchdog factor.
		/// </summary>
		/// <value>
		///     The watchdog factor.
		/// </value>
		long WatchdogFactor { get; }

		/// <summary>
		///     Gets the automatic update time.
		/// </summary>
		/// <value>
		///     The automatic update time.
		/// </value>
		string AutomaticUpdateTime { get; }

		/// <summary>
		///     Sets the watchdog factor.
		/// </summary>
		/// <param name="value">The value.</param>
		void SetWatchdogFactor(long value);

		/// <summary>
		///     Initializes the update time in not automatic case.
		/// </summary>
		void InitUpdateTimeInNotAutomaticCase();

		/// <summary>
		///     Gets the update times.
		/// </summary>
		List<NamedValue> GetUpdateTimes();

		/// <summary>
		///     Registers the GUI event handlers.
		/// </summary>
		void RegisterBLEventHandlers();

		/// <summary>
		///     Is FastStartUpEnabled
		/// </summary>
		/// <returns>
		///     <c>True</c> if FastStartUp is enabled or <c>false</c> otherwise.
		/// </returns>
		bool IsFastStartUpEnabled();

		/// <summary>
		///     Is Mode Fixed UpdateTimeMode disabled because of Enabled FSU
		/// </summary>
		/// <returns>
		///     <c>True</c> if Mode Fixed UpdateTimeMode is disabled or <c>false</c> otherwise.
		/// </returns>
		bool IsFixedUpdateTimeModeDisabled();

		/// <summary>
		///     Updates the Cycle-IO and Update-IO depending variables.
		/// </summary>
		void UpdateIoCycleVariables();

		/// <summary>
		///     Update user adjusted values during undo
		/// </summary>
		void UpdateUserAdjustedValuesDuringUndo();

		/// <summary>
		///     Sets AdjustableUpdateTime
		/// </summary>
		void SetAdjustableUpdateTime(float value);

		/// <summary>
		///     Get WatchdogFactor with depends by UpdateTime
		/// </summary>
		List<NamedValue> GetWatchDogFactors(float updateTime);

		/// <summary>
		///     Get WatchdogFactor depends by UpdateTime
		/// </summary>
		List<NamedValue> GetWatchDogFactors();

		/// <summary>
		///     Set WatchdogFactor depends by UpdateTimeMode
		/// </summary>
		/// <param name="value">value for set that is dependant by updatetime modus</param>
		void SetFactorDepUpdateTime(bool value);

		/// <summary>
		///     Second level WatchdogFactor validation
		/// </summary>
		string SecondLevelValidationWatchdogFactor(object inputValue);

		/// <summary>
		///     Second level UpdateTime validation
		/// </summary>
		UpdateTimeError SecondLevelValidationUpdateTime(float toSingle);

		/// <summary>
		///     Second level ModularUpdateTime validation
		/// </summary>
		UpdateTimeError SecondLevelValidationModularUpdateTime(float toSingle);
	}
}
