/*
 * Factory class whose CreateFactory override returns a new instance of itself.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
namespace Siemens.Welrator.HwConfiguration.AcfFProxyFactory
{
	public class AcfFProxyFactory: AcfFactoryBase
	{
		protected override AcfFactoryBase CreateFactory()
		{
			return new AcfFProxyFactory();
		}
	}
}
