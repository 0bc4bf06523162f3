/*
 * Gives the number-adapter base the function-block values. These are the range from the CPU
 * information and the range from the F-program settings. It also supplies the command identifiers
 * for the maximum and the minimum, so the base can handle FB numbers the same way as the other
 * block kinds.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// This class serves as info class for the FB numbers. 
    /// This means all informations and texts do exist here.
    /// </summary>
    internal class FbNumberAdapterInfo : NumberAdapterInfoBase
    {

        #region Constructors

        /// <summary>
        /// Only forwards both arguments to the base; nothing is stored or validated here.
        /// </summary>
        internal FbNumberAdapterInfo(ISafetyView safetyView, IPropertyAdapter numberBehaviorAdapter)
            : base(safetyView, numberBehaviorAdapter)
        { }

        #endregion

        #region Public properties

        public override BlockRange HardwareBlockRange
        {
            // Evaluated on each access through FCpu, so it always reflects the CPU object the base
            // currently holds.
            get { return this.FCpu.CpuInformation.FunctionBlockRange; }
        }

        public override BlockRange SafetyBlockRange
        {
            // Uses the function-block entry of the F-program block ranges.
            get { return this.FCpu.FProgramSettings.BlockRanges.FunctionBlocks; }
        }

        public override string MaximumTiaCommandId
        {
            // The maximum uses the ChangeTo identifier and the minimum the ChangeFrom one,
            // matching the other adapter infos.
            get { return "S7FP.ChangeToFunctionblockValue"; }
        }

        public override string MinimumTiaCommandId
        {
            get { return "S7FP.ChangeFromFunctionblockValue"; }
        }

        #endregion
    }
}
