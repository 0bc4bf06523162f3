/*
 * Public disposable dialog contract. Show takes a Rectangle and a flag for showing below it and
 * returns a Boolean. Because the dialog is IDisposable, whoever gets one from
 * INewSymbolDialogFactory.Create should dispose it, for example with a using block.
 */
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.DomainServices.DomainGrid.Columns;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public interface INewSymbolDialog : IDisposable
    {
        Boolean Show(System.Drawing.Rectangle bounds, Boolean showBelow);
    }
}
