/*
 * Predicate accepting only libraries whose PLC family is PLC_1500; a null library never matches.
 */
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
   internal class PlcFamilyAs1500LibraryPredicate : LibraryPredicate
   {
      public override bool Matches(ILibrary library)
      {
         if (library is null)
            return false;
         return library.PlcFamily == SystemLibraryPlcFamily.PLC_1500;
      }
   }
}
