/*
 * Holds one mutable flag, RefreshCycleActive, which starts false and has no behaviour of its own.
 */
#region Usings


#endregion

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    #region ILoadSettings Implementation

    internal class LoadSettings : ILoadSettings
    {
        public bool RefreshCycleActive { get; set; }

        public LoadSettings()
        {
        }
    }

    #endregion
}
