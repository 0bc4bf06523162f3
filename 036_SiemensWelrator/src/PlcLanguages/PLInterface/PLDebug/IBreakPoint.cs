/*
 * Declares a read-only view of one breakpoint, the block, network id and uid triple that addresses
 * it, and the delegate shapes for breakpoint list, deletion and device notifications. Only
 * Location can be written directly; the trigger is changed through SetTriggerCondition, which
 * returns a result carrying messages. The list delegates pass arrays, so one notification can
 * cover several breakpoints. The deletion delegate passes block ids rather than breakpoints.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    public interface IBreakPoint
    {
        IBreakPointAddress BreakPointAddress
        {
            get;
        }

        /// <summary>
        /// The actual code address of the breakpoint.
        /// </summary>
        IDebugCodeAddress CodeAddress
        {
            get;
        }

        IDebugDataAddress DataAddress
        {
            get;
        }

        /// <summary>
        /// State is a flags value, so test bits rather than compare for equality.
        /// </summary>
        BreakPointState State
        {
            get;
        }

        IDebugTrigger TriggerCondition
        {
            get;
        }

        IBreakpointResult SetTriggerCondition(IDebugTrigger trigger);

        MultiLanguageString Location
        {
            get;
            set;
        }

        IMessageCell Information
        {
            get;
        }

        bool CanBeEnabled
        {
            get;
        }

        bool CanBeDisabled
        {
            get;
        }

        bool IsInAnInstalledStated
        {
            get;
        }

        bool IsReallyInstalledOnDevice
        {
            get;
        }
    }

    public interface IBreakPointAddress
    {
        ICoreObject Block
        {
            get;
        }

        int NetId
        {
            get;
        }

        int UId
        {
            get;
        }
    }

    public delegate void BreakpointListEventHandler(IBreakPoint[] breakpoints);

    public delegate void BreakpointListChangeEventHandler(IBreakPoint[] breakpoints, ChangeType changeType);

    public delegate void BreakpointsDeletedEventHandler(ObjectId[] blockIds);

    public delegate void DeviceStateChangedEventHandler(Condition condition);

    public delegate void DeviceOccupationChangedEventHandler();
}
