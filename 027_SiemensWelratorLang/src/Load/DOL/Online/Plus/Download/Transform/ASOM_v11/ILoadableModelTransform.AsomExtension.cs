/*
 * Builds the v11 transformer sets for a loadable: one list for content descriptions and one for
 * IECPL objects, each transformer wrapping a new model object. Bare names such as PlcContentInfo,
 * PlcProgramChange, ProgramCycleOB and ProgramCycle resolve to the v11 subclasses in this
 * namespace, because C# prefers those over types brought in by using directives.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    /// <summary>
    /// Configuration for loadable transformation for compiler version <c>v11</c>
    /// </summary>
    class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
    {
        /// <inheritdoc/>
        public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
        {
            // Each call creates a new list and new transformer instances, so no state is shared
            // between calls, and the list keeps the order written here.
            return new List<ILoadableTransformer<ILoadableContentDescription>>
            {
                new HeaderLoadableTransformer(),
                new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                new PlcProgramChangeLoadableTransformer(new PlcProgramChange()),
                new TypeInfoLoadableTransformer()
            };
        }

        /// <inheritdoc/>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
        {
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
