/*
 * Implements IGenericServiceProvider by passing each GetService call to
 * BasicsExtensions.GetService for the given source object.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices
{
  using Siemens.Automation.Basics.Extensions;


  internal class GenericServiceProvider
    : IGenericServiceProvider
  {
    public TService GetService<TService>(object serviceSource)
           where TService : class
    {
      return BasicsExtensions.GetService<TService>(serviceSource);
    }
  }
}
