/*
 * Supplies the data-block details to the shared number-adapter base: the block range the CPU
 * hardware allows, the range set in the F-program settings, and the command identifiers for
 * changing the maximum and minimum.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    internal class DbNumberAdapterInfo : NumberAdapterInfoBase
    {

        #region Constructors

        /// <summary>
        /// Adds no state of its own and checks nothing here; both arguments go straight to the base
        /// constructor.
        /// </summary>
        internal DbNumberAdapterInfo(ISafetyView safetyView, IPropertyAdapter numberBehaviorAdapter)
            : base(safetyView, numberBehaviorAdapter)
        { }

        #endregion

        #region Public properties

        public override BlockRange HardwareBlockRange
        {
            // Read from the CPU information on every access, so no copy of the range is kept.
            get { return this.FCpu.CpuInformation.DataBlockRange; }
        }

        public override BlockRange SafetyBlockRange
        {
            // Taken from the data-block entry of the F-program block ranges.
            get { return this.FCpu.FProgramSettings.BlockRanges.DataBlocks; }
        }

        public override string MaximumTiaCommandId
        {
            // The maximum returns the ChangeTo identifier and the minimum below returns the
            // ChangeFrom one.
            get { return "S7FP.ChangeToDatablockValue"; }
        }

        public override string MinimumTiaCommandId
        {
            get { return "S7FP.ChangeFromDatablockValue"; }
        }

        #endregion
    }
}
