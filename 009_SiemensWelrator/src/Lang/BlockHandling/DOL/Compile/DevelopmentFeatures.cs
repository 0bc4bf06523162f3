/*
 * Chooses, on the first read of ForegroundBrivobexCompile, an implementation based on whether the
 * parallel-compile main feature is enabled, then keeps that choice. The enabled variant starts off
 * and flips its state on each Toggle. The disabled variant always reports off and throws on
 * Toggle.
 */
namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

    internal static class DevelopmentFeatures
    {
        private static IForegroundBrivobexCompileFeature s_ForegroundBrivobexCompileFeature;

        public static IForegroundBrivobexCompileFeature ForegroundBrivobexCompile
        {
            get
            {
                // The choice is cached, so a later change of FeatureBuildParallelCompile is not
                // picked up.
                if (s_ForegroundBrivobexCompileFeature == null)
                {
                    if (FeatureBuildParallelCompile.IsMainFeatureEnabled())
                    {
                        s_ForegroundBrivobexCompileFeature = new ForegroundBrivobexCompileFeature();
                    }
                    else
                    {
                        s_ForegroundBrivobexCompileFeature = new DisabledForegroundBrivobexCompileFeature();
                    }
                }

                return s_ForegroundBrivobexCompileFeature;
            }
        }
    }

    internal class ForegroundBrivobexCompileFeature : IForegroundBrivobexCompileFeature
    {
        /// <summary>
        /// The flag is static, so every instance shares one state, which starts as false.
        /// </summary>
        private static bool s_Enabled = false;

        public bool IsEnabled()
        {
            return s_Enabled;
        }

        public void Toggle()
        {
            s_Enabled = !s_Enabled;
        }
    }

    internal class DisabledForegroundBrivobexCompileFeature : IForegroundBrivobexCompileFeature
    {
        public bool IsEnabled()
        {
            return false;
        }

        public void Toggle()
        {
            // The flag cannot be switched on, so callers must handle this exception when the main
            // feature is off.
            throw new System.InvalidOperationException("Feature is disabled.");
        }
    }
}
