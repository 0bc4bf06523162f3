namespace Siemens.Welrator.Safety.Online.SafetyModeService.SafetyModeDeactivationService
{
    /// <summary>
    /// The values the user writes to the input of the safety mode support block (the runtime group's F_ACK_OP
    /// instance) besides the acknowledgement id. Disabling is F_ACK_OP's two-step acknowledgement: first this
    /// request value, then, once the block answers, the block's AckId (ids are 9 and up, so they never equal it).
    /// </summary>
    internal enum SafetyModeUserActivationDBInput : uint
    {
        DisableSafetyMode = 6
    }
}
