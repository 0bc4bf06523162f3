using System;

using Siemens.Welrator.Hmi.Utah.Modules.ScreenModules;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Creates the screens of the motion controllers' technology objects (TOs) on HMI devices, from
	/// the screen module types registered for the TOs' types.
	/// </summary>
	public interface IScreenModuleHandler
	{
		/// <summary>The TO types screen module types can be registered for (null while not connected).</summary>
		ScreenModuleExtenderEntry[] RegisteredTypes { get; }

		/// <summary>The names of the motion controllers.</summary>
		string[] SimotionDevices { get; }

		/// <summary>The screen module types that fit the TO of the given type.</summary>
		IHmiScreenModuleType[] GetAvailableTypes(Guid simotionTo, Guid simotionToType);

		IHmiScreenModuleType[] GetScreenModuleTypes(string simotionTo, string simotionDevice);

		/// <summary>The HMI devices that can hold TO screens.</summary>
		string[] GetHmiDevicesForTOScreens();

		/// <summary>The TOs of the motion controller.</summary>
		string[] GetSimotionTos(string simotionDevice);

		/// <summary>The controller the TO belongs to (Guid.Empty where it is not found).</summary>
		Guid GetParentDevice(Guid simotionTO);

		/// <summary>Creates the TO's screens of the given types on the HMI device.</summary>
		void CreateScreenModules(string hmiDevice, string toName, string simotionDevice, IHmiScreenModuleType[] moduleTypes);
	}
}
