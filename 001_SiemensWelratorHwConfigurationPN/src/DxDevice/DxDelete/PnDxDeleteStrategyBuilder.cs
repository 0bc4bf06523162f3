/*
 * Creates the delete strategies and the connection container. It passes itself to the strategies
 * that create further strategies, so one delete run works through a single builder. The
 * all-connections strategy also gets its own new PnDxAttributeUtility on each call.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Strategy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete
{
    internal class PnDxDeleteStrategyBuilder : IPnDxDeleteStrategyBuilder
    {
        public IPnDxDeleteStrategy CreateDeleteAllPnDxConnectionStrategy(ICoreObject interfacesubmodule)
        {
            return new DeleteAllPnDxConnectionStrategy(interfacesubmodule,this, new Attributes.PnDxAttributeUtility());
        }

        public IPnDxDeleteStrategy CreateDeleteTransferAreaStrategy(ICoreObject transferArea)
        {
            return new DeleteTransferAreaStrategy(transferArea);
        }

        public IPnDxDeleteStrategy CreateDeleteSinglePnDxConnectionStrategy(ICoreObject pnDxModule)
        {
            return new DeleteSinglePnDxConnectionStrategy(pnDxModule,this);
        }

        /// <summary>
        /// Each call returns a new container, so the model walk is redone for every connection that
        /// is deleted.
        /// </summary>
        public IPnDxConnectionContainer BuildPnDxConnectionContainer(ICoreObject pnDxModule)
        {
            return new PnDxConnectionContainer(pnDxModule);
        }
    }
}
