namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// What the breakpoint services ask of a debug device (named by BreakpointService, ClassicBreakpointService,
    /// ClassicRegisterHandler): whether it is online, halted, and which classic family it is of.
    /// </summary>
    public static class DebugDeviceExtender
    {
        /// <summary>Whether the device has an online connection (in use or reused).</summary>
        public static bool IsOnline(this IDebugDevice device)
        {
            ConnectionState state = device.ConnectionState;
            return state == ConnectionState.Online || state == ConnectionState.Used || state == ConnectionState.Reused;
        }

        /// <summary>Whether the device's program is halted (at a breakpoint, on data, a message or the test server).</summary>
        public static bool IsInHalt(this IDebugDevice device)
        {
            Condition condition = device.GetCondition();
            return condition == Condition.Halt || condition == Condition.HaltData || condition == Condition.HaltMsg || condition == Condition.HaltTis;
        }

        public static bool Is300Plc(this IDebugDevice device)
        {
            return (device as global::Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.DebugDevice)?.PlcInfo?.PlcScope == global::Siemens.Welrator.PlcLanguages.BlockLogic.PlcScope.S7300;
        }

        public static bool Is400Plc(this IDebugDevice device)
        {
            return (device as global::Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.DebugDevice)?.PlcInfo?.PlcScope == global::Siemens.Welrator.PlcLanguages.BlockLogic.PlcScope.S7400;
        }
    }
}
