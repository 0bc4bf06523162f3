using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Registeration or Configuration of all known Transformers.
    /// If you plan to create a new Transformer, here is the right place to register it.
    /// 
    /// Use two step approach. If you only have one step, data is written on step one, transformation is not included in optimization
    /// package, since all methods are used, since registration use soley ILoadableTransformer. If you split it in two step
    /// Data is registered on step one, and all Transformation methods may be eliminated, since step2 has no depency on step one.
    /// </summary>
    internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
    {
        /// <summary>
        /// description transformers do read the plc content.
        /// </summary>
        public IEnumerable<ILoadableTransformer<ILoadableContentDescription>>
            CreateDescriptionTransformers()
        {
            // The five description transformers are created fresh on every call, and each one
            // except the header and type-info transformers wraps a new element object of this
            // version.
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
        /// IECPL transformers do read the plc content.
        /// </summary>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
        {
            // The five block and event transformers are created fresh on every call, and each one
            // wraps a new element object of this version, so its parent chain comes from this
            // version's constructors.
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
