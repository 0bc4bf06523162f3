/*
 * Holds copy-in and copy-out SAC values plus a StatusTarget flag set.
 */
namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    public interface ICopyInOutAddress
    {
        int CopyInSAC { get; set; }
        int CopyOutSAC { get; set; }
        StatusTarget LookAt { get; set; }
    }
}
