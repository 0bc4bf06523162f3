/*
 * Internal check with two IsAccessible overloads, each taking an ISplSwUnit and either an
 * IIECPLObject or an IBLTag. Overload resolution picks the overload by the static type of the
 * second argument.
 */
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Symbolics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IUnitAccessCheck
    {
        bool IsAccessible(ISplSwUnit swUnit, IIECPLObject iecplObject);
        bool IsAccessible(ISplSwUnit swUnit, IBLTag tag);
    }
}
