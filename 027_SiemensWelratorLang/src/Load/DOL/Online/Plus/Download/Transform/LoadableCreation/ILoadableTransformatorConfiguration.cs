/*
 * A configuration that creates transformer sequences for content descriptions and for IECPL
 * objects, and a facade that exposes one transformer of each kind.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    internal interface ILoadableTransformatorConfiguration
    {
        IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers();

        IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers();
    }

    internal interface ILoadableTransformatorConfigurationFacade
    {
        /// <summary>
        /// The facade offers a single transformer per element kind, unlike the sequences the
        /// configuration creates.
        /// </summary>
        ILoadableTransformer<ILoadableContentDescription> DescriptionTransformer { get; }

        ILoadableTransformer<IIECPLObject> IecplObjectTransformer { get; }
    }
}
