/*
 * Supplies the two fixed sets of transformers used at this format level, one for loadable content
 * descriptions and one for IECPL blocks. Each call builds new transformer instances, each wrapping
 * a freshly created node, so calls share no state.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
    {
        /// <summary>
        /// Returns the header, PLC content info, type-instance mapping and type info transformers,
        /// in that order.
        /// </summary>
        public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
        {
            return new List<ILoadableTransformer<ILoadableContentDescription>>
            {
                new HeaderLoadableTransformer(),
                new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                new TypeInfoLoadableTransformer()
            };
        }

        /// <summary>
        /// Covers program-cycle OBs, program cycles, FCs, FBs and DBs; no other block kind has a
        /// transformer here.
        /// </summary>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
        {
            return new List<ILoadableTransformer<IIECPLObject>>
            {
                new ProgramCycleObLoadableTransformer(new ProgramCycleOB()),
                new ProgramCycleLoadableTransformer(new ProgramCycle()),
                new FcLoadableTransformer(new FC()),
                new FbLoadableTransformer(new FB()),
                new DbLoadableTransformer(new DB())
            };
        }
    }
}
