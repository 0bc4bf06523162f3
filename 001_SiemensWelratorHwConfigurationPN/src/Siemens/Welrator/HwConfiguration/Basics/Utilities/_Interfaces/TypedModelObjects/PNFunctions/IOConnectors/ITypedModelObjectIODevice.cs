using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors
{
    public interface ITypedModelObjectIODevice : ITypedModelObjectIOConnector
    {
        ITypedModelObjectIOSystem HeadModuleToMasterSystem { get; }

        long PnIoSdbUpdateTime { get; }
    }
}
