/*
 * Builds the two ordered sets of loadable transformers used at this level: one for the content
 * description and one for IECPL program objects. Each transformer wraps a newly created instance
 * of the matching class. Where such a class is declared in this namespace, that declaration is the
 * one used.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class LoadableTransformatorConfiguration : LoadableCreation.ILoadableTransformatorConfiguration
    {
        /// <summary>
        /// Loadable content description transformers
        /// </summary>
        public IEnumerable<ILoadableTransformer<LoadableCreation.ILoadableContentDescription>> CreateDescriptionTransformers()
        {
            // Each call returns a new list with new transformer instances, so callers never share
            // state between calls. The list keeps the order written here, from header to type
            // info.
            return new List<ILoadableTransformer<LoadableCreation.ILoadableContentDescription>>
            {
                new HeaderLoadableTransformer(),
                new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                new PlcProgramChangeLoadableTransformer(new PlcProgramChange()),
                new TypeInfoLoadableTransformer(),
            };
        }

        /// <summary>
        /// Loadable transformers for IIECPLObject
        /// </summary>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
        {
            // Only program-cycle OBs, program cycles, FCs, FBs and DBs get IECPL loadable
            // transformers here. Each one gets a fresh instance per call.
            return new List<ILoadableTransformer<IIECPLObject>>
            {
                new ProgramCycleObLoadableTransformer(new ProgramCycleOB()),
                new ProgramCycleLoadableTransformer(new ProgramCycle()),
                new FcLoadableTransformer(new FC()),
                new FbLoadableTransformer(new FB()),
                new DbLoadableTransformer(new DB()),
            };
        }
    }
}
