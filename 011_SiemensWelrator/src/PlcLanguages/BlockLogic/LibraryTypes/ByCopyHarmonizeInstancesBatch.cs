using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Block.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   /// <summary>
   /// Batch class for harmonization period after a (possibly remote) ByCopy operation.
   /// </summary>
   /// <remarks>
   /// Because this batch is also used for remote operations (OnlineResultWindow), do not directly use the Facades, as IAppViewLogic is not
   /// available on the server-side
   /// </remarks>
   public abstract class ByCopyHarmonizeInstancesBatch : HarmonizeInstancesBatch
   {
      protected Siemens.Welrator.PlcLanguages.Utilities.IIecplFacade IecplFacade { get; private set; }
      private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

      protected ByCopyHarmonizeInstancesBatch(IEnumerable<IByCopyInstanceObject> instancesToHarmonize, bool syncNames, bool syncPaths,
         IPathHarmonizer libraryHarmonizer, IPathHarmonizer projectHarmonizer, IBrowsable libraryTypesRootFolder,
         MultilingualText batchDescription, IBrowsable optionalDropTarget, Siemens.Welrator.PlcLanguages.Utilities.IIecplFacade iecplFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
         : base(instancesToHarmonize, syncNames, syncPaths, libraryHarmonizer, projectHarmonizer, libraryTypesRootFolder, batchDescription, optionalDropTarget)
      {
         IecplFacade = iecplFacade;
         LibraryTypeHelperFacade = libraryTypeHelperFacade;
      }

      protected abstract BlockClass GetBlockClass(IInstanceObject instanceObject);

      #region HarmonizeInstancesBatch members

      protected override IBrowsable GetRootFolder(IInstanceObject instanceObject)
      {
         var baseUnitData = instanceObject.CoreObject.GetBaseUnitData();
         return LibraryTypeHelperFacade.FindAppropriateRootFolder(baseUnitData, instanceObject.CoreObject);
      }

      protected override void PerformHarmonizeName(IInstanceObject instanceObject, string suggestedName, IBatchLogger logger)
      {
         bool allowProposeHarmonizedNameToServer = true;

         // Names that differ only in case are treated as already harmonized, so no rename is
         // proposed.
         if (String.Compare(suggestedName, instanceObject.CoreObject.GetName(), StringComparison.InvariantCultureIgnoreCase) != 0)
         {
            var blockFactory = IecplFacade.GetTargetInfo(instanceObject.CoreObject).Factory;

            // Also if compare is case-invariant, if library is case-insensitive, we should still not harmonize (which will lead to just no
            // change, as compare is case-insensitive, but logger might then report change
            var harmonizedSuggestedName = blockFactory.GetUniqueName(suggestedName, GetBlockClass(instanceObject), null);
            if (harmonizedSuggestedName != suggestedName)
            {
               // If the current name is already the suggested name plus "_<digits>", e.g.
               // "Motor_3" for "Motor", the rename is skipped so a free suffix is not moved to
               // another number.
               if (IsNameAlreadyInHarmonizedForm(instanceObject.CoreObject.GetName(), suggestedName))
               {
                  allowProposeHarmonizedNameToServer = false;
               }
               else
               {
                  // Appending "_1" to name here as GetUniqueName() includs next free integer as suffix !
                  suggestedName = suggestedName + "_1";
                  suggestedName = LibraryTypeHelperFacade.GetUniqueName(instanceObject.CoreObject, suggestedName, false, TRefBehaviour.LogAwareUniqueName);
               }
            }
         }

         if (allowProposeHarmonizedNameToServer)
         {
            base.PerformHarmonizeName(instanceObject, suggestedName, logger);
         }
      }

      protected bool IsNameAlreadyInHarmonizedForm(string originalName, string harmonizedName)
      {
         // The name is escaped so regex characters in it match literally. A null name gives the
         // pattern "^_[0-9]+$".
         string searchPattern = "^" + Regex.Escape(harmonizedName ?? String.Empty) +"_[0-9]+$";
         return Regex.IsMatch(originalName, searchPattern);
      }

      #endregion
   }
}
