/*
 * Exposes two VelvoTroUnitContainer entities, one for the online side and one for the offline
 * side, through a single interface.
 */
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.OnlineServices
{
    internal interface VelvoTroEntityUnitContainerAccess
    {
        VelvoTroUnitContainer OnlineUnitContainerEntity { get; }
        VelvoTroUnitContainer OfflineUnitContainerEntity { get; }
    }
}
