/*
 * Declares an internal visitor with one method per token kind, VisitToken for CallPathToken and
 * VisitLocationToken for CallPathLocationToken. Because the two methods have distinct names rather
 * than being overloads, the method called never depends on overload resolution over static
 * argument types.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.Lang.PLInternal.Online;
using Siemens.Welrator.Lang.PLInternal.Online.DOLExternal.OnlineCallPaths;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal interface ICallPathTokenVisitor
    {
        void VisitToken(CallPathToken token);
        void VisitLocationToken(CallPathLocationToken token);
    }
}
