/*
 * Loads a part mapping from the given context and returns a string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IPartMappingLoader
   {
      string Load(IPartMappingContext context);
   }
}
