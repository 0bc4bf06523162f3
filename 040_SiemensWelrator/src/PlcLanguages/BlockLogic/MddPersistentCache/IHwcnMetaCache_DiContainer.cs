/*
 * Container contract that hands out the Hwcn meta cache for lookups.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    internal interface IHwcnMetaCache_DiContainer
    {
        IHwcnMetaCache HwcnMetaCache
        {
            get;
        }
    }
}
