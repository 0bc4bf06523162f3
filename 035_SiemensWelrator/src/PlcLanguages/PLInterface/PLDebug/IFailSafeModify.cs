using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Stages of a job that are reported through JobResultHandler.
/// </summary>
[PublicUse()]
public enum JobResult
{
    Error,
    Installed,
    Started,
    Read,
    Stopped,
    Removed
}

[PublicUse()]
public delegate void JobResultHandler(object sender, JobResultArgs args);
