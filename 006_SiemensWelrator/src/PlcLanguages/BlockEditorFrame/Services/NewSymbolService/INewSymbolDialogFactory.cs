/*
 * Public factory that creates an INewSymbolDialog from a NewSymbolService; the parameter is that
 * concrete class rather than the INewSymbolService interface.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public interface INewSymbolDialogFactory
    {
        INewSymbolDialog Create(NewSymbolService newSymbolService);
    }
}
