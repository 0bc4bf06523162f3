/*
 * Lets handlers register for declaration-relevant block changes per working context scope.
 * Subscribe returns an integer id, and Unsubscribe needs that id together with the same scope
 * string. Each handler receives the changed object and a change kind.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL.SemanticModel.DataProvider
{
    public enum DeclarationRelevantChangeTypes
    {
        Undefined = 0,
        BlockCreated = 1,
        BlockNameChanged = 2,
        BlockDeleting = 3,
    }

    public delegate void HandleEntityDeclarationRelevantChanges(IIECPLObject iecplObject, DeclarationRelevantChangeTypes changeType);
    
    internal interface IBlockDeclarationRelevantChangeSubscriptions
    {
        int Subscribe(HandleEntityDeclarationRelevantChanges handler, string forWorkingContextScope);
        void Unsubscribe(int subscriptionId, string forWorkingContextScope);
    }
}
