/*
 * Builds an XRefIndexInformation for one storage ident. It reads the index array when the ident
 * reports any index, and reads reference signs from startIndex when its access objects carry
 * reference info. A null ident, or one with neither, yields empty indices and an empty sign list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    public class XRefIndexInformationHelper
    {
      public static XRefIndexInformation GetXRefIndexInformation(ISimaticStorageExtended ident, int startIndex)
      {
          int[][] indices = new int[][] { };
          IList<IecplXRefSupportUtil.RefSign> referenceInformation = null;

          // add name and index signs
          IWelratorStorageInternal welratorStorageInternal = (IWelratorStorageInternal)ident;

          if (ident != null && welratorStorageInternal != null)
          {
              // index transformation
              if (ident.HasIndex != HasIndex.No)
              {
                  indices = welratorStorageInternal.GetIndexArray();
              }

              // reference information
              if (IecplXRefSupportUtil.HasReferenceInfo(ident.BaseAccessObjects))
              {
                  // The indices read above are passed in, so the index step must run before this
                  // call.
                  referenceInformation = IecplXRefSupportUtil.GetReferenceInfo(ident.BaseAccessObjects, ident.IdPath, startIndex, indices);
              }
          }

          return new XRefIndexInformation(indices, referenceInformation);
      }
    }
}
