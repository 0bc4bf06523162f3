using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    /// <summary>
    /// Role that provides access to static features of the ConfigObject
    /// </summary>
    internal interface IInterfaceSubmodule
    {
        IPropertyAdapterRole PropertyAdapterRole { get; }
        IRedundancyLevelDetectionRole RedundancyLevelDetectionRole { get; }
    }
}
