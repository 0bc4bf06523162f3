using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Version information oriented utilities used for other components.
    /// </summary>
    [PublicUse]
    public static class VersionInfo
    {
        /// <summary>
        ///  A value indicating whether IECPL is available for use.
        /// </summary>
        private static bool s_Unveiled;

        /// <summary>
        /// A value indicating whether IECPL is available for use.
        /// </summary>
        public static bool Unveiled
        {
            // This is a plain static flag with no synchronisation; it is read and set
            // process-wide.
            get
            {
                return s_Unveiled;
            }
            set
            {
                s_Unveiled = value;
            }
        }

        /// <summary>
        /// The same as <see cref="IsIECPLDisabledForTarget"/>, asked of the controller target.
        /// </summary>
        public static bool IsIECPLDisabled(this ICoreObject controllerTarget)
        {
            return IsIECPLDisabledForTarget(controllerTarget);
        }

        /// <summary>
        /// Determines if IECPL is not available for the system version.
        /// </summary>
        /// <param name="controllerTarget">A controller target container which defines the version of the system.</param>
        /// <returns>The value <code>true</code>, if the backend is not supported; otherwise the value <code>false</code>.</returns>
        public static bool IsIECPLDisabledForTarget( ICoreObject controllerTarget )
        {
            if( controllerTarget == null )
            {
                throw new ArgumentNullException( "controllerTarget" );
            }

            ITargetInfoContainer targetInfoContainer = IecplUtilities.GetTargetInfo( controllerTarget );

            // The result is inverted, so true means the target does not support the backend.
            return !targetInfoContainer.IsSupported;
        }
    }
}
