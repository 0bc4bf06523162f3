namespace Siemens.Welrator.PlcLanguages.BlockLogic._CommandHandling._AccessControl
{
    /// <summary>
    /// The state of a step of a command that runs in steps: CallStack while it has work to proceed
    /// with; Finished or Failed when the command ends with it.
    /// </summary>
    internal enum CommandStateEnum
    {
        CallStack,
        Finished,
        Failed,
    }
}
