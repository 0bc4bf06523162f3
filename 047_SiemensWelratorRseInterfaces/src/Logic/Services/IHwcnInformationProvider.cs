/*
 * Service contract whose only member initialises the implementation from a service provider.
 */
namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public interface IHwcnInformationProvider
    {
        void Init(System.IServiceProvider serviceProvider);
    }
}
