using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Contract for one entry of a mark list: address and value text plus the job it belongs to.
/// </summary>
[PublicUse()]
public interface IDebugMarkValue
{
    /// <summary>
    /// Address as string; not valid after Installing.
    /// </summary>
    string AddressString { get; }

    JobType JobType { get; }
    /// <summary>
    /// Flags of the owning job; read together with JobType to tell what kind of mark this is.
    /// </summary>
    DebugValueJobFlags JobFlags { get; }

    /// <summary>
    /// Value as string; not valid after Installing.
    /// </summary>
    string OutputString { get; }
}
