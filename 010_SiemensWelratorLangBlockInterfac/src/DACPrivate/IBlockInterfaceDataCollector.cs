/*
 * Collects data from a block interface through one Collect call.
 */
using Siemens.Automation.ObjectFrame.Ast;
using Siemens.Welrator.Lang.BlockInterface.Core.DAC;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


namespace Siemens.Welrator.Lang.BlockInterface.DACPrivate
{
    internal interface IBlockInterfaceDataCollector
    {
        void Collect(IBLBlockInterface blockInterface);
    }
}
