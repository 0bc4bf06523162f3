using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Compares idents, resolves type reference closures and moves an ident's outside link to a new
   /// index.
   /// </summary>
   internal interface ISynchronizeIdents
   {
      /// <summary>
      /// Determines changes in the information of newIdent when compared to oldIdent
      /// </summary>
      /// <param name="newIdent">Ident with the presumable new information</param>
      /// <param name="oldIdent">Ident from the (local) identContainer</param>
      /// <returns>Attributes that have changed</returns>
      IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent);

      /// <summary>
      /// Registers a new FIL index as the source of the tRef information at the TRef object in the given ident. It
      /// checks if the old link is still needed and removes it otherwise.
      /// </summary>
      /// <param name="ident">Ident that may contain a TRef</param>
      /// <param name="linkCollectionService"></param>
      TRefClosureResolution HandleTRefClosure(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService);

      /// <summary>
      /// Handles the case where the external dependency of an ident has been changed and the correct update of the information must be handled.
      /// This includes the creation of the new link, the update of the ident as well as the cleanup of the previously used link and the potential
      /// cleanup of the objects used by those links.
      /// </summary>
      /// <param name="ident">The ident</param>
      /// <param name="newLinkedObject">The new linked object, can be null in case the link will be resolved later on</param>
      /// <param name="newIndex">The fixed index used for the link</param>
      void UpdateExternalLinkInIdent(IIdent ident, ICoreObject newLinkedObject, FixedIndex newIndex);
   }
}
