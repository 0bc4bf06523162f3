namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp;
    using System;
    using System.Linq;

    /// <summary>Reads and sets whether an interface uses the alternative (MRP) redundancy.</summary>
    internal interface IPnIfMrpHelper
    {
        bool GetAlternativeRedundancy(ICoreObject interfaceSubmodule);

        void SetAlternativeRedundancy(ICoreObject interfaceSubmodule, object value);
    }
}
