/*
 * Adds the parameterless UpdatePersistentSlcVariables to the inherited new decentral PN IO
 * interface wrapper contract.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    internal interface INewPnIOIFDecentralIePbLinkBLWrapper : INewPnIOIFDecentralBLWrapper
    {
        void UpdatePersistentSlcVariables();
    }
}
