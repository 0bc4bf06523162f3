/*
 * Exposes whether the implementing object has been disposed, for internal checks.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    internal interface ICheckDisposed
    {
        bool IsDisposed { get; }
    }
}
