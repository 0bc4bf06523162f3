/*
 * Resolves a compile unit either by an integer net id or by a core object id.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal interface ICompileUnitLookup
    {
        ICompileUnit GetCompileUnit(int netId);
        ICompileUnit GetCompileUnit(ObjectId objectId);
    }
}
