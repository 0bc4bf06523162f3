/*
 * Two interfaces extend IIECStarInstanceUpdater with one bool predicate each: the first tests an
 * IFLDPart, the second an IBaseStatement.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IECStarUpdate;

internal interface IIECStarInstanceUpdaterForFLD : IIECStarInstanceUpdater
{
    bool IsInstructionToUpdateTheInstanceType(IFLDPart part);
}

internal interface IIECStarInstanceUpdaterForFLDForSTL : IIECStarInstanceUpdater
{
    bool IsInstructionToUpdateTheInstanceType(IBaseStatement baseStatement);
}
