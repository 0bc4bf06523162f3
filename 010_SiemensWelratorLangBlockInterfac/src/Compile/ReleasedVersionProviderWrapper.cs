using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The released version provider of the offline consistency: hands the lookup on to the interface
    /// model's copy version elements.
    /// </summary>
    internal sealed class ReleasedVersionProviderWrapper : IReleasedVersionProvider
    {
        public static IReleasedVersionProvider Instance { get; } = new ReleasedVersionProviderWrapper();

        private ReleasedVersionProviderWrapper()
        {
        }

        public ICoreObject GetReleasedCopyVersionElement(ICoreObject typeLibInstance)
        {
            return InterfaceModelHelper.GetReleasedCopyVersionElement(typeLibInstance);
        }
    }
}
