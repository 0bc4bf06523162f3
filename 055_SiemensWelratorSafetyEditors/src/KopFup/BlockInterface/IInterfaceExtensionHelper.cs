/*
 * Public contract that tells whether a block core object can be used as a multi-instance.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    public interface IInterfaceExtensionHelper
    {
        bool CanBeUsedAsMultiInstance(ICoreObject multiInstBlock);
    }
}
