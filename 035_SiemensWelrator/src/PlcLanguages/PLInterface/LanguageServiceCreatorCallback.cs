using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
	/// <summary>
	/// Callback that creates a language service on request.
	/// </summary>
	/// <param name="container">The container that requests the service.</param>
	/// <param name="serviceName">The name of the requested service.</param>
	/// <returns>The created service.</returns>
	[Serializable]
	[PublicUse]
	public delegate object LanguageServiceCreatorCallback(ILanguageServiceContainer container, string serviceName);
}
