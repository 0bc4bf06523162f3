/*
 * Builds a block adaption service for one PLC block by loading the ident consistency manager from
 * the factory's working context and handing both to a new service. Each call creates a fresh
 * service, and the factory keeps no per-block state.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcModel;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Container;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Attribute = Siemens.Welrator.PlcLanguages.Utilities.Container.Injection.AttributeAttribute;
using LifetimeManager = Siemens.Welrator.PlcLanguages.Utilities.Container.Injection.LifeTimeManagerAttribute;

namespace Siemens.Welrator.Lang.BlockLogic
{
    internal sealed class BlockAdaptionServiceFactory : AbstractDlc, IBlockAdaptionServiceFactory
    {

        #region IBlockAdaptionServiceFactory


        public IBlockAdaptionService CreateBlockAdaptionService(IIECPLObject block)
        {
            // A null block is rejected before anything is loaded from the working context.
            if (block == null)
            {
                throw new System.ArgumentNullException("block");
            }

            // The manager is looked up anew on every call by its frame DLC id, so the result
            // depends on the working context at call time.
            IIdentConsistencyManager consistencyManager = WorkingContextExtensionFacade.Instance.LoadDlc<IIdentConsistencyManager>(WorkingContext, DlcIds.Iecpl.Frame.IdentConsistencyManager);

            BlockAdaptionService blockAdaptionService = new BlockAdaptionService(consistencyManager, block);

            return blockAdaptionService;
        }

        #endregion IBlockAdaptionServiceFactory

    }
}
