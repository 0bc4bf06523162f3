/*
 * Six event kinds, valued zero to five in declaration order.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum
{
    public enum EventType
    {
        Information,
        Info,
        Successful,
        Failed,
        Success,
        Fail
    }
}
