// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface interface IOamSystemStateRecord, one
// record of a device's system state list: Read fetches it from the device (the online error code, 0: no error, negative:
// failed) and Record holds its bytes afterwards.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamSystemStateRecord
    {
        int Read();

        byte[] Record { get; }
    }
}
