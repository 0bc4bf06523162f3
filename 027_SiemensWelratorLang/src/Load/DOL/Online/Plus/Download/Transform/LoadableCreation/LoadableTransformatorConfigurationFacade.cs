/*
 * Takes an ILoadableTransformatorConfiguration and exposes two transformers built from it. The
 * description transformers and the IIECPLObject transformers that the configuration creates are
 * each wrapped in a LoadableTransformerWrapper. Both are held in get-only properties that are set
 * once in the constructor.
 */
using System;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    internal class LoadableTransformatorConfigurationFacade : ILoadableTransformatorConfigurationFacade
    {
        internal LoadableTransformatorConfigurationFacade(
            ILoadableTransformatorConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // Each Create method of the configuration is called only once, here at construction,
            // and the properties keep the wrapped results for later use.
            this.DescriptionTransformer = new LoadableTransformerWrapper<ILoadableContentDescription>(configuration.CreateDescriptionTransformers());

            this.IecplObjectTransformer = new LoadableTransformerWrapper<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject>(configuration.CreateIecplObjectTransformers());
        }

        public ILoadableTransformer<ILoadableContentDescription> DescriptionTransformer { get; }

        public ILoadableTransformer<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject> IecplObjectTransformer { get; }
    }
}
