/*
 * Fills in the function (FC) case for the number-adapter base: the hardware range comes from the
 * CPU information, the safety range from the F-program block ranges, and fixed command identifiers
 * cover the maximum and minimum.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    internal class FcNumberAdapterInfo : NumberAdapterInfoBase
    {

        #region Constructors

        /// <summary>
        /// Passes both arguments unchanged to the base constructor and adds no fields.
        /// </summary>
        internal FcNumberAdapterInfo(ISafetyView safetyView, IPropertyAdapter numberBehaviorAdapter)
            : base(safetyView, numberBehaviorAdapter)
        { }

        #endregion

        #region Public properties

        public override BlockRange HardwareBlockRange
        {
            // Read through FCpu on every access rather than cached.
            get { return this.FCpu.CpuInformation.FunctionsRange; }
        }

        public override BlockRange SafetyBlockRange
        {
            // Uses the Functions entry of the F-program block ranges.
            get { return this.FCpu.FProgramSettings.BlockRanges.Functions; }
        }

        public override string MaximumTiaCommandId
        {
            // Maximum maps to the ChangeTo identifier, minimum to the ChangeFrom one.
            get { return "S7FP.ChangeToFunctionsValue"; }
        }

        public override string MinimumTiaCommandId
        {
            get { return "S7FP.ChangeFromFunctionsValue"; }
        }

        #endregion
    }
}
