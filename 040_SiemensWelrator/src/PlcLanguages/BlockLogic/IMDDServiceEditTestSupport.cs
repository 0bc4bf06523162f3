using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Editing interface extended with test hooks that lower the limits read from the device
    /// description.
    /// </summary>
    internal interface IMDDServiceEditTestSupport: IMDDServiceEdit
    {
        /// <summary>
        /// Normally the block numbers are set to 0xffff, but in some cases this may lead to problems in the model 
        /// (e.g. negative numbers inside FW mapping). We therefore define MaximalBlockNumber with the ability to
        /// adapt it for specific cases
        /// </summary>
        void SetMaximalBlockNumbers(int upperBound);

        /// <summary>
        /// Upper bound for tag limits, as the block number bounds above it.
        /// </summary>
        void SetMaximalTagLimits(int upperBound);

        /// <summary>
        /// Normally the CountOfBlockTypes are set to 0xffff, but in some cases this may lead to problems in the model 
        /// (e.g. negative numbers inside FW mapping). We therefore define MaximalCount with the ability to
        /// adapt it for specific cases
        /// </summary>
        void SetMaximalCountOfBlockType(int upperBound);

        /// <summary>
        /// Read-write limits for cycles and events, set through this test interface.
        /// </summary>
        int MaxLCycle 
        { 
            get;
            set; 
        }

        int MaxLEvent
        {
            get;
            set;
        }
    }
}
