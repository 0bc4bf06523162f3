/*
 * Declares how a proxy UIL is created from a proxy DOL.
 */
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using Siemens.Welrator.Tech.MultiInstanceSupport.UIL;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.UILPrivate
{
	internal interface ITOProxyUILFactory
	{
		ITOProxyUIL Create(ITOProxyDOL toProxyDOL);
	}
}
