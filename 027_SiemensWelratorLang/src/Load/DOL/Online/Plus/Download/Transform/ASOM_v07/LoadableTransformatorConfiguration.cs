using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    /// <summary>
    /// This is the actual configuration of the loadable transformator.
    /// Here you can find all concrete implementations.
    /// </summary>
    internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
    {
        /// <summary>
        /// Returns all transformers for the loadable description.
        /// </summary>
        /// <returns>Returns the concrete implementation of the loadable description transformers.</returns>
        public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
        {
            // Each call builds new transformer instances, so callers never share state between
            // runs. Every entry is fed a fresh v07 object, so description handling uses the v07
            // chain throughout.
            return new List<ILoadableTransformer<ILoadableContentDescription>>
            {
                new HeaderLoadableTransformer(),
                new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                new PlcProgramChangeLoadableTransformer(new PlcProgramChange()),
                new TypeInfoLoadableTransformer()
            };
        }

        /// <summary>
        /// Returns the transformers for program objects (program cycle OBs, FCs, FBs and DBs), each
        /// built on its v07 object.
        /// </summary>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
        {
            // A new list and new instances are built per call, so a caller may modify the list
            // freely.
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
