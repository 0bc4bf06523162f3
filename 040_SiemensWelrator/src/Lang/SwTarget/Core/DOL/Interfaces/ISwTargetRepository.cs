/*
 * Looks up a software target by its id bytes.
 */
namespace Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces
{
    internal interface ISwTargetRepository
    {
        ISwTargetPrivate TryGet(byte[] id);
    }
}
