namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// What a device tells about a job in the job's state, beside the JobState flags: the job is installed, it delivered
/// values, it forces, or it failed.
/// </summary>
public static class DeviceJobInfo
{
    public const JobState Installed = JobState.Installed;

    public const JobState Values = (JobState)(1 << 13);

    public const JobState Forcing = (JobState)(1 << 14);

    public const JobState Error = (JobState)(1 << 15);
}
