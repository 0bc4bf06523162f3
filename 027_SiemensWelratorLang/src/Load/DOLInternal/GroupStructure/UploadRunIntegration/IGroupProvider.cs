/*
 * Declares a provider with two operations: CreateGroupStructure, which takes PLC entity info and a
 * software target, and GetGroup, which maps a block's OnlineID to a DomainEntityId.
 */
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration
{
    internal interface IGroupProvider
    {
        void CreateGroupStructure(VelvoTroEntityInfo plcEntityInfo, ISplSwTarget swTarget);
        DomainEntityId GetGroup(OnlineID blockOnlineId);
    }
}
