/*
 * Supplies this namespace's two transformer sets: one for ILoadableContentDescription items and
 * one for IIECPLObject items. Several transformers wrap newly built model objects from this
 * namespace, such as PlcContentInfo, PlcProgramChange, ProgramCycleOB and ProgramCycle. The two
 * methods keep no state, so they can be called in any order.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
   {
      #region ILoadableTransformatorConfiguration Members

      public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
      {
         // Each call allocates a new list and new transformer and model instances, so nothing is
         // shared between calls; the five entries are returned in the order written.
         return new List<ILoadableTransformer<ILoadableContentDescription>>
                   {
                      new HeaderLoadableTransformer(),
                      new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                      new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                      new PlcProgramChangeLoadableTransformer(new PlcProgramChange()),
                      new TypeInfoLoadableTransformer()
                   };
      }

      public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
      {
         // Follows the same pattern as the description set: five new transformers, most given
         // their own new model object, returned in this order.
         return new List<ILoadableTransformer<IIECPLObject>>
                   {
                      new ProgramCycleObLoadableTransformer(new ProgramCycleOB()),
                      new ProgramCycleLoadableTransformer(new ProgramCycle()),
                      new FcLoadableTransformer(new FC()),
                      new FbLoadableTransformer(new FB()),
                      new DbLoadableTransformer(new DB())
                   };
      }

      #endregion
   }
}
