using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Class that implements the callback mechanism for profile changes.
    /// </summary>
    public class ProfileChangedHandler : IProfileChangedHandler
    {
        /// <summary>
        /// Called when the profile was changed.
        /// </summary>
        /// <param name="targetAccess">Provider to read/write data from/to the target.</param>
        public void OnProfileChanged(VelvoTroLibTargetAccessInternal targetAccess)
        {
            // All handling of the profile change is passed on to the target access.
            targetAccess.OnProfileChanged();
        }
    }
}
