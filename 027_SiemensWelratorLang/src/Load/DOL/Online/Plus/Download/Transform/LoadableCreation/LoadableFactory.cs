/*
 * Assembles a LoadableTransformator for a download target. CreateTransformator rejects null
 * arguments and wraps the target, the download information and the inherited working context into
 * a LoadableTransformatorContext. It reads the AsomVersion from that context's MDD service and
 * picks the matching configuration. It then combines a configuration facade and a builder factory
 * into the result. The context must exist before the version lookup, because the MDD service is
 * read from it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using static Siemens.Welrator.Lang.BlockLogic.DOL.Online.TransformatorFactory;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.IfrHash;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    internal class LoadableFactory : DlcBase, ILoadableFactory
    {
        public ILoadableTransformator CreateTransformator(ICoreObject target, VelvoTroDownloadInformation plcDownloadInformation)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (plcDownloadInformation == null)
            {
                throw new ArgumentNullException("plcDownloadInformation");
            }
            // WorkingContext is inherited from DlcBase.
            LoadableTransformatorContext context = new LoadableTransformatorContext(target, plcDownloadInformation, base.WorkingContext);

            // MddService is read through the ILoadContextWithoutOms view of the context, and that
            // service decides which configuration is used.
            ILoadableTransformatorConfiguration configuration = GetConfigurationForAsomVersion(((ILoadContextWithoutOms)context).MddService);

            LoadableTransformatorConfigurationFacade configurationFacade = new LoadableTransformatorConfigurationFacade(configuration);

            // Each CreateTransformator call gets its own IfrHashCalculator, which is shared by
            // every builder its factory creates.
            LoadableBuilderFactory builderFactory = new LoadableBuilderFactory(new IfrHashCalculator());

            return new LoadableTransformator(context, configurationFacade, builderFactory);
        }

        /// <summary>
        /// Converts the MDD service into an AsomVersion and passes it to the static mapping, so an
        /// unknown version ends in an exception rather than a null configuration.
        /// </summary>
        private ILoadableTransformatorConfiguration GetConfigurationForAsomVersion(IMDDService mddService)
        {
            MddAsomMapper.AsomVersion asomVersion = MddAsomMapper.GetAsomVersion(mddService);
            return CreateConfigurationForAsomVersion(asomVersion);
        }

        /// <summary>
        /// Because it is static, the mapping needs no instance or target. Each value from V1 to V12
        /// yields a new configuration from the namespace with the same number; for example, V3
        /// gives ASOM_v03.LoadableTransformatorConfiguration.
        /// </summary>
        internal static ILoadableTransformatorConfiguration CreateConfigurationForAsomVersion(MddAsomMapper.AsomVersion asomVersion)
        {
            switch (asomVersion)
            {
                case MddAsomMapper.AsomVersion.V1:
                    return new ASOM_v01.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V2:
                    return new ASOM_v02.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V3:
                    return new ASOM_v03.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V4:
                    return new ASOM_v04.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V5:
                    return new ASOM_v05.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V6:
                    return new ASOM_v06.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V7:
                    return new ASOM_v07.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V8:
                    return new ASOM_v08.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V9:
                    return new ASOM_v09.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V10:
                    return new ASOM_v10.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V11:
                    return new ASOM_v11.LoadableTransformatorConfiguration();
                case MddAsomMapper.AsomVersion.V12:
                    return new ASOM_v12.LoadableTransformatorConfiguration();
                // Any AsomVersion value without a case above ends here, and no default
                // configuration is used.
                default:
                    throw new InvalidOperationException("No valid ASOM version found for this target.");
            }
        }
    }
}
