/*
 * Declares one method that creates an extension-changed notifier for an offline block.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
    public interface IAdditionalsFactory
    {
        IExtensionChanged CreateBlockExtensionsChanged(Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase block);
    }
}
