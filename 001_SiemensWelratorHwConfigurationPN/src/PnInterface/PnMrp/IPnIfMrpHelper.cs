namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Reads and sets whether an interface uses the alternative (MRP) redundancy.</summary>
    internal interface IPnIfMrpHelper
    {
        bool GetAlternativeRedundancy(ICoreObject interfaceSubmodule);

        void SetAlternativeRedundancy(ICoreObject interfaceSubmodule, object value);
    }
}
