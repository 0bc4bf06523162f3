/*
 * Declares a factory whose one method creates an IBlockAdaptionService for the IIECPLObject block
 * passed to it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic
{
    [PublicUse]
    public interface IBlockAdaptionServiceFactory
    {
        IBlockAdaptionService CreateBlockAdaptionService(IIECPLObject block);
    }
}
