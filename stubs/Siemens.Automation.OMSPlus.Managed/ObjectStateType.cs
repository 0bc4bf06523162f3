// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed enum ObjectStateType, the state of an OMS+
// session or proxy object, under each name the parts test for (none is the default, 0).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ObjectStateType
    {
        kObjectStateNone = 0,
        Undefined,
        New,
        NEW,
        OST_NEW,
        ObjectNew,
        c_Add,
        Invalid,
        ST_NOT_VALID,
        Void,
        Closed,
        Disconnected,
        StateLost,
        Terminated,
        Removed,
        OST_DELETED,
        OBJECT_STATE_DESTROYED,
        kZombie,
        NotInControllerMemory,
        ObscPraeoccupied,
    }
}
