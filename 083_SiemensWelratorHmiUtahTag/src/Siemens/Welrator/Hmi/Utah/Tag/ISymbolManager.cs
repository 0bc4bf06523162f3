using System;
using System.Globalization;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The manager of the symbols tags are bound to, among them the parameters of drives.</summary>
	public interface ISymbolManager
	{
		/// <summary>Whether the connection's drive offers the parameter.</summary>
		bool IsDriveParameterAvailable(HmiObjectHandle connection, string parameterStr);

		/// <summary>The text a drive parameter shows, in the given culture (the user's, where it is null).</summary>
		string BuildDriveParameterDisplayString(string driveParamIdStr, CultureInfo cultureInfo = null);
	}
}
