/*
 * Builds the v04 sets of loadable transformers: one list for content-description parts and one for
 * IECPL objects. Transformers that take an object get a new v04 transformer object of the matching
 * kind. Each call builds new lists and new instances, so separate calls share no state.
 */
using System.Collections.Generic;

using In = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Out = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04
{
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
    {
        /// <summary>
        /// Returns four description transformers in the order listed. The header and type-info
        /// transformers take no object.
        /// </summary>
        public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
        {
            return new List<ILoadableTransformer<ILoadableContentDescription>>()
            {
                new HeaderLoadableTransformer(),
                new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                new TypeInfoLoadableTransformer(),
            };
        }

        /// <summary>
        /// Returns five object transformers in the order listed. Each wraps a new v04
        /// ProgramCycleOB, ProgramCycle, FC, FB or DB.
        /// </summary>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
        {
            return new List<ILoadableTransformer<IIECPLObject>>()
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
