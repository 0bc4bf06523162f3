/*
 * Declares a callback raised when a block logic object has been created.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.DataProvider
{
    internal interface IBlockDeclarationRelevantIecplObjectChanges
    {
        void OnBlockCreated(IIECPLObject iecplObject);
    }
}
