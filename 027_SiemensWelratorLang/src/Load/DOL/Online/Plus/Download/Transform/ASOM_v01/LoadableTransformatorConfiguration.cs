/*
 * Supplies the transformer sets used when building loadables, one for content descriptions and one
 * for IEC PL objects. Each call builds new lists and new transformer instances, so no transformer
 * state is shared between calls.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using System.Collections.Generic;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
{
    public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
    {
        // The header transformer comes before the type-info transformer in the returned sequence.
        return new List<ILoadableTransformer<ILoadableContentDescription>>
        {
            new HeaderLoadableTransformer(),
            new TypeInfoLoadableTransformer()
        };
    }

    public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
    {
        // Each block transformer wraps its own new ASOM_v01 transformer: ProgramCycleOB,
        // ProgramCycle, FC, FB and DB.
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
