/*
 * Declares creation of a proxy DOL from a data accessor and a service provider.
 */
using System;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOLInternal
{
	internal interface ITOProxyDOLFactory
	{
		ITOProxyDOL Create(ITOProxyDAC toProxyDAC, IServiceProvider serviceProvider);
	}
}
