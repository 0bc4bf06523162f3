// Stands in for the host framework's hardware configuration service that tells the redundant (H) systems of a project
// (the DLC Siemens.Simatic.HwConfiguration.BusinessLogic.HSystemInformation, by the id 040 loads it): the start's project holds the stand-in
// controllers alone, each a single PLC of its own; none stands in an H system.
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Start.Entries
{
    [DlcServiceId("Siemens.Simatic.HwConfiguration.BusinessLogic.HSystemInformation")]
    public sealed class HSystemInformationDlc : IHSystemInformation
    {
        public bool IsHSystem(ICoreObject target) => false;

        /// <summary>No H system has a first or second PLC here.</summary>
        public ICoreObject GetPLC1(ICoreObject target) => null;

        public ICoreObject GetPLC2(ICoreObject target) => null;

        /// <summary>A PLC outside an H system has no redundancy id (0).</summary>
        public int GetRedundancyId(ICoreObject plc) => 0;
    }
}
