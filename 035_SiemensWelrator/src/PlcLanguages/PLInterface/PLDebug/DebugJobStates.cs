namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// The states of a debug job its users test together: installed on the device, and finishing (being stopped).
/// </summary>
public static class DebugJobStates
{
    public const JobState Installed = JobState.Installed;

    public const JobState Finishing = JobState.Stopping;
}
