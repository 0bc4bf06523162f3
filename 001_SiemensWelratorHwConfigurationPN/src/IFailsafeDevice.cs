/*
 * Declares no members, so implementing it only marks a type.
 */
namespace Siemens.Welrator.Hwcn
{
    public interface IFailsafeDevice
    {
    }
}
