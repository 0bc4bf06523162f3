using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// Instance of an extension plugin to hold and work with extension data.
	/// </summary>
	[PublicUse]
	public interface IExtensionDataBagPlugin : IServiceProvider
	{
		/// <summary>
		/// Gets <see cref="IExtensionDataBag"/> reference that is bound to this plugin.
		/// </summary>
		IExtensionDataBag DataBag { get; }
	};
}
