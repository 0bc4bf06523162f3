/*
 * Declares a single parameterless callback for FBT deletion; it carries no data.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface IFbtChangeHandler
    {
        void OnFbtDeleted();
    }
}
