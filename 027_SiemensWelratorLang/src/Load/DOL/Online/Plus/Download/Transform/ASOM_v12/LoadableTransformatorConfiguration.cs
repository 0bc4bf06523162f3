/*
 * Supplies the ASOM_v12 transformer sets. Each call builds a new list, and each transformer in it
 * is handed its own new model object. One set is typed to loadable content descriptions and the
 * other to IIECPLObject. Names such as PlcContentInfo, PlcProgramChange, ProgramCycle and
 * ProgramCycleOB bind to this namespace's classes, since those take precedence over the imported
 * types.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12 {
    internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration {
        /// <summary>
        /// Returns five description transformers in a fixed order: header, content info,
        /// type-instance mapping, program change, then type info.
        /// </summary>
        public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers() {
            return new List<ILoadableTransformer<ILoadableContentDescription>> {
                new HeaderLoadableTransformer(),
                new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                new PlcProgramChangeLoadableTransformer(new PlcProgramChange()),
                new TypeInfoLoadableTransformer()
            };
        }

        /// <summary>
        /// Returns five IIECPLObject transformers in list order, each given a fresh model instance.
        /// </summary>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers() {
            return new List<ILoadableTransformer<IIECPLObject>> {
                new ProgramCycleObLoadableTransformer(new ProgramCycleOB()),
                new ProgramCycleLoadableTransformer(new ProgramCycle()),
                new FcLoadableTransformer(new FC()),
                new FbLoadableTransformer(new FB()),
                new DbLoadableTransformer(new DB())
            };
        }
    }
}
