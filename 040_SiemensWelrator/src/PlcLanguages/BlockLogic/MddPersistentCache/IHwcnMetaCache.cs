using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    /// <summary>
    /// Looks up signed device descriptions in the hardware catalog, either by type name and version
    /// or by order number.
    /// </summary>
    internal interface IHwcnMetaCache
    {
        ISignedMdd TryGetMdd(NameVersion configTypeNameVersionOfTarget);

        /// <summary>
        /// tries to find an mdd for the given orderNumber in HWCN.
        /// </summary>
        ISignedMdd TryGetMdd(string orderNumber);
    }
}
