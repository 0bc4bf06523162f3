using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// The business-logic wrapper of one IO device connector of a decentral interface as the
    /// interface's own wrapper keeps it: the connector's cycle times and events, disposed with it.
    /// </summary>
    internal interface IPnIOIFDecentralIOConnectorBLWrapperInternal : IPnIOIFDecentralIOConnectorBLWrapper, IDisposable
    {
    }
}
