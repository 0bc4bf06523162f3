using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The manager of the devices' language font settings.</summary>
	public interface IDeviceLanguageFontSettingManager : IHmiObjects
	{
		/// <summary>How many font families the device may configure (-1 where it configures none).</summary>
		int GetNumberOfConfigurableFontFamily(HmiObjectHandle deviceFolder);

		/// <summary>Whether fonts can be installed on the device.</summary>
		bool GetFontInstallable(HmiObjectHandle deviceFolder);

		int GetNumberOfMaximumFixedFontFamilies(HmiObjectHandle deviceFolder);
	}
}
