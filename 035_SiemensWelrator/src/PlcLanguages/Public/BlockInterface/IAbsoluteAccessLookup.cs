using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   
   /// <summary>
   /// Encapsulates a service that provides a lookup mechanism for absolute accesses, such as a%Mx.y
   /// </summary>
   internal interface IAbsoluteAccessLookup
   {
      /// <summary>
      /// Performs a lookup for an absolute access
      /// </summary>
      /// <param name="aai">The absolute access you want information about</param>
      /// <returns>The access lookup result or null if no result could be found</returns>
      IAccessLookupResult PerformAbsoluteLookup(AbsoluteAccess aai);
   }
}
