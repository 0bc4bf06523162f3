/*
 * Maps a browsable element to a controller target, in a general and an online variant, and reports
 * success as a bool.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface IBrowsableConverter
    {
        bool TryConvertToSwControllerTarget (IBrowsable browsable, out ISwControllerTarget target);
        bool TryConvertToOnlineTarget(IBrowsable browsable, out ISwControllerTarget target);
    }
}
