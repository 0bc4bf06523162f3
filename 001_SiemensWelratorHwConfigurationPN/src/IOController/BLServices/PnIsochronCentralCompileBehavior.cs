/*
 * Runs a method named "OnUpdate" on the service's config object before the base first-action
 * handling of a BL property. It also changes how some BL properties are created: the Ti/To values,
 * their ranges and their calculated minimums are stored as long and shown as decimal, divided by
 * one million on read and multiplied back on write. Properties with any other name go to the base
 * factory unchanged.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.BLServices
{
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using System;
    using System.Linq;

    /// <summary>
    /// Behavior to compile and update persistent systemVariables for Isochron Central CiO
    /// </summary>
    internal class PnIsochronCentralCompileBehavior : CompileCacheBehavior
    {
        #region Construction

        protected PnIsochronCentralCompileBehavior(IBehaviorManager behaviorManager) : base(behaviorManager)
        {
        }

        #endregion

        #region BehaviorBase overrides

        protected override void BLPropertyFirstAction(IBLProperty blProperty)
        {
            // Builds method data named "OnUpdate" that is bound to this service's config object
            // and calls it through BaseActions. It runs before base.BLPropertyFirstAction, so the
            // base handling sees the state after that call.
            var updateMethodData = BLService.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            updateMethodData.Name = "OnUpdate";
            updateMethodData.ConfigObject = BLService.ConfigObject;
            BLService.ConfigObject.BaseActions.CallMethod(updateMethodData);

            base.BLPropertyFirstAction(blProperty);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overload for properties that have a validation callback; the T type argument is not used
        /// for the two Ti/To names.
        /// </summary>
        protected override IBLProperty CreateBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback = null, GetBLPropertyCallback<T> getBlPropertyCallback = null, SetBLPropertyCallback<T> setBlPropertyCallback = null, bool activateFirstAction = false, bool isAccessCodeStored = false)
        {
            IBLProperty blp = null;

            // requirement from SLCs: TiTo BL properties must be shown in microseconds (µs)
            if ((name == "PnIsoTi") || (name == "PnIsoTo"))
            {
                // Stored type long and shown type decimal. The conversion pair takes the place of
                // the caller's setBlPropertyCallback, so a written value arrives as a long
                // produced by ConvertTiToValueBack.
                blp = base.CreateBLProperty<long, decimal, V>(name, ConvertTiToValue, validationCallback, getBlPropertyCallback, ConvertTiToValueBack, activateFirstAction, isAccessCodeStored);
            }
            else
            {
                blp = base.CreateBLProperty(name, validationCallback, getBlPropertyCallback, setBlPropertyCallback, activateFirstAction, isAccessCodeStored);
            }

            return blp;
        }

        /// <summary>
        /// Overload without validation; same routing rule, but for the range and calculated-minimum
        /// names.
        /// </summary>
        protected override IBLProperty CreateBLProperty<T>(string name, GetBLPropertyCallback<T> getBlPropertyCallback = null, SetBLPropertyCallback<T> setBlPropertyCallback = null, bool activateFirstAction = false, bool isAccessCodeStored = false)
        {
            IBLProperty blp = null;

            // requirement from SLCs: TiTo BL properties must be shown in microseconds (µs)
            if ((name == "PnIsoTiRanges") ||
                (name == "PnIsoTiMinCalculated") ||
                (name == "PnIsoToRanges") ||
                (name == "PnIsoToMinCalculated"))
            {
                blp = base.CreateBLProperty<long, decimal>(name, ConvertTiToValue, getBlPropertyCallback, ConvertTiToValueBack, activateFirstAction, isAccessCodeStored);
            }
            else
            {
                blp = base.CreateBLProperty(name, getBlPropertyCallback, setBlPropertyCallback, activateFirstAction, isAccessCodeStored);
            }

            return blp;
        }

        /// <summary>
        /// Example: a stored 1250000 divided by 1000000 gives 1.25. The decimal cast before
        /// dividing keeps the fraction, which integer division would drop.
        /// </summary>
        private static decimal ConvertTiToValue(long tiToValue)
        {
            return (decimal)tiToValue / 1000000;
        }

        private static long ConvertTiToValueBack(decimal tiToValue)
        {
            // Inverse of ConvertTiToValue: 1.25 becomes 1250000. Math.Round on decimal rounds
            // halves to even, so 0.0000025 gives 2.5 and is rounded to 2.
            return (long)Math.Round(tiToValue * 1000000);
        }

        #endregion
    }
}
