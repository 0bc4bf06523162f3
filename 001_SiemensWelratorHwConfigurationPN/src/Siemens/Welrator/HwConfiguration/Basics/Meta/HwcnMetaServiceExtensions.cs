using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>What the meta data tell of the ACFs of the hardware configuration.</summary>
    public static class HwcnMetaServiceExtensions
    {
        /// <summary>
        /// The info of the ACF of the name: its loaded class; null where no class has the name. The ACF classes are known
        /// by their names, so the version is not compared where <paramref name="ignoreVersion"/>, and not told apart else.
        /// </summary>
        public static IAcfInfo GetConfigAcfInfo(this IHwcnMetaService metaService, string acfName, DlcVersion version, bool ignoreVersion)
        {
            return Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade.GetAcfInfo(acfName);
        }
    }
}
