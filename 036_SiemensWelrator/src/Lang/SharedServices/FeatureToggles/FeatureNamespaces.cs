/*
 * Holds static, process-wide settings for namespace display: whether ambiguity is shown in the UI
 * and a forced display strategy; ToggleShowAmbiguityInUi sets the flag and returns a disposable
 * that puts back the earlier value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using DisplayStringProvider = Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;


namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    [ExcludeFromCodeCoverage]
    public class FeatureNamespaces
    {
        public static bool ShowAmbiguityInUi { get; set; }

        public static DisplayStringProvider.DisplayStringStrategies ForcedDisplayStrategy { get; set; }

        public static IDisposable ToggleShowAmbiguityInUi(bool value)
        {
            bool oldValue = ShowAmbiguityInUi;
            // If the flag already has the requested value, nothing changes and disposing does
            // nothing.
            if (oldValue == value)
            {
                return OnDispose.DoNothing();
            }

            ShowAmbiguityInUi = value;

            // Disposing restores the captured old value, so nested toggles must be disposed
            // innermost first.
            return OnDispose.Invoke(() => { ShowAmbiguityInUi = oldValue; });
        }
    }
}
