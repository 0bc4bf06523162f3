using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
	/// <summary>
	/// UI view of a proxy: the property container extender that the proxy's DI container hands out.
	/// </summary>
	internal interface ITOProxyUIL : IPropertyContainerExtender
	{
	}
}
