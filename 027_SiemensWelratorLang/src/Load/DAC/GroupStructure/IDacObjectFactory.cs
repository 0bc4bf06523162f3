/*
 * Builds group-structure nodes: units from a software unit or from a controller's built-in unit,
 * and also groups, blocks and tag tables.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
    internal interface IDacObjectFactory
    {
        IUnit CreateUnit(ISplSwUnit unit, IRidService ridService);
        IUnit CreateBuiltInUnit(ICoreObject controllerTarget, IRidService ridService);
        IGroup CreateGroup(ICoreObject group, IRidService ridService);
        IElement CreateBlock(ICoreObject block, IRidService ridService);
        /// <summary>
        /// Unlike the other factory methods, this one takes no RID service.
        /// </summary>
        IElement CreateTagTable(ICoreObject tagTable);
    }
}
