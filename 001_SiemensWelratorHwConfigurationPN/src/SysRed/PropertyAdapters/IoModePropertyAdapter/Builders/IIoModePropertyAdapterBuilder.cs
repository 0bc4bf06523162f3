/*
 * Build takes no arguments, so every input comes from the builder itself.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders
{
    internal interface IIoModePropertyAdapterBuilder
    {
        IPropertyAdapter Build();
    }
}
