/*
 * Supplies two lists of loadable transformers for this ASOM version: one for content descriptions
 * and one for IECPL objects. Each call builds new transformer instances. The IECPL-object
 * transformers wrap new FC, FB and DB node transformers, among others.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
    {
        /// <summary>
        /// Returns the description transformers in list order: header, PLC content info,
        /// type-instance mapping and type info.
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
        /// Each of the five IECPL-object transformers wraps a newly created node transformer, so
        /// nothing is shared between calls.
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
