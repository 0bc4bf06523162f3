using Siemens.Welrator.HwConfiguration.Basics.CfgDataAccess;
using Siemens.Welrator.HwConfiguration.Basics.Diagnose;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This structure includes the cable data for a link.
    /// </summary>
    internal class CableData
    {
        internal CableData(uint lineLength, uint signalDelayTime, CableDataEditMode editMode)
        {
            LineLength = lineLength;
            SignalDelayTime = signalDelayTime;
            CableDataEditMode = editMode;
        }

        /// <summary>
        /// The raw selection number is cast without a range check, so LineDelaySelection returns
        /// the same number.
        /// </summary>
        internal CableData(uint lineLength, uint signalDelayTime, uint lineDelaySelection)
        {
            LineLength = lineLength;
            SignalDelayTime = signalDelayTime;
            CableDataEditMode = (CableDataEditMode)lineDelaySelection;
        }

        /// <summary>
        /// Line length in mm
        /// </summary>
        public uint LineLength { get; private set; }

        /// <summary>
        /// signal delay time in ns
        /// </summary>
        public uint SignalDelayTime { get; private set; }

        /// <summary>
        ///  Determines if the SignalDelayTime or the LineLength is the significant value for this CableData object
        /// </summary>
        public CableDataEditMode CableDataEditMode { get; private set; }

        /// <summary>
        /// Inverse of the cast in the second constructor.
        /// </summary>
        public uint LineDelaySelection { get { return (uint)CableDataEditMode; } }

        /// <summary>
        /// Unspecified only when the length counts and is zero; a zero length under delay-driven
        /// mode, or a zero delay, still counts as specified.
        /// </summary>
        public bool IsUnspecified { get { return (CableDataEditMode == CableDataEditMode.LineLengthValueDriven) && LineLength == 0; } }
    }
}
