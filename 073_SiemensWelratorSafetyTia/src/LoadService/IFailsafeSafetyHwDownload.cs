/*
 * Lets a caller tell a safety hardware download whether a Plus software download follows it.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IFailsafeSafetyHwDownload
    {
        void SetHasFollowingPlusSwDownload(bool hasFollowingPlusSwDownload);
    }
}
