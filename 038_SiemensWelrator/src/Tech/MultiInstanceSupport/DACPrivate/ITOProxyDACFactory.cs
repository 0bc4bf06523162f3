/*
 * Declares how callers obtain a proxy data accessor for a core object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DACPrivate
{
	internal interface ITOProxyDACFactory
	{
		ITOProxyDAC Create(ICoreObject coreObject);
	}
}
