/*
 * This interface has no members, so any class can implement it freely.
 */
namespace Siemens.Welrator.Safety.Security.Native
{
    public interface IPasswordNative
    {
    }
}
