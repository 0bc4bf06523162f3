using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The version information the about dialog lists: of the components, products, operating
	/// system and the HMI assemblies (lists the version grid shows).
	/// </summary>
	public interface IVersionInfoService
	{
		void ActivateProgressBar(IContext context);
		ArrayList GetComponentVersionInfos();
		ArrayList GetProductVersionInfos();
		ArrayList GetOSVersionInfo();
		ArrayList GetUtahAssemblyVersionInfo();
	}
}
