using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This class provides helpful methods for property adapter and target specific property adapter
    /// </summary>
    internal static class PropertyAdapterHelper
    {
        #region public methods

        /// <summary>
        /// This method convertes a bool value to YES or NO
        /// </summary>
        /// <param name="value">Bool value to be converted</param>
        /// <param name="destinationType">Destination type - must be string</param>
        /// <returns>Converted value</returns>
        public static Object ConvertBoolYesNo(object value, Type destinationType)
        {
            // Both localized strings are resolved on every call using the current UI culture.
            // Parsing back depends on that same culture.
            var resourceManagerToUse = new MultiLanguageString("BooleanStringYes", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
            var convTrueMessage = resourceManagerToUse.ToString(CultureInfo.CurrentUICulture);

            var resourceManagerToUseNo = new MultiLanguageString("BooleanStringNo", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
            var convFalseMessage = resourceManagerToUseNo.ToString(CultureInfo.CurrentUICulture);

            // A null input gives null, which tells the overload below to use its fallback.
            if (value == null)
            {
                return null;
            }
            if (destinationType == typeof(string) &&
                value is bool)
            {
                // validate and convert directly true and false to yes and no as a string.
                if (false == (bool)value)
                {
                    return convFalseMessage;
                }

                return convTrueMessage; // can be only true
            }

            if (destinationType == typeof(bool) &&
                value is string)
            {
                // Parsing is case-insensitive under the current culture. Text that matches neither
                // word falls through to null.
                if (((String)value).Equals(convTrueMessage, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
                else if (((String)value).Equals(convFalseMessage, StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
            }

            // destination type must be string and value bool
            return null;
        }
        /// <summary>
        /// This method convertes a bool value to YES or NO
        /// </summary>
        /// <param name="context">Type descriptor context </param>
        /// <param name="culture"> CultureInfo</param>
        /// <param name="value">Bool value to be converted</param>
        /// <param name="destinationType">Destination type - must be string</param>
        /// <param name="fallbackConvert">Fallback convert method</param>
        /// <returns></returns>
        public static Object ConvertBoolYesNo(this ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType, Func<ITypeDescriptorContext, CultureInfo, Object, Type, Object> fallbackConvert)
        {
            // An invariant culture always skips the yes/no mapping, so persisted values keep the
            // fallback format. Any null result from the mapping is also passed to the fallback.
            object convValue = null;

            // if the culture is invariant, then we have to do a
            // conversion no matter what the object value is.
            if (culture != CultureInfo.InvariantCulture)
            {
                convValue = ConvertBoolYesNo(value, destinationType);
            }
            return convValue ?? fallbackConvert(context, culture, value, destinationType);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// This method checks, if the block has the cyclic interrupt event defined by eventDataName.
        /// Any other event definition is reported as not found.
        /// </summary>
        /// <param name="block">check this block for the following event</param>
        /// <param name="eventDataName">Event definition</param>
        /// <returns>true, when found</returns>
        internal static bool BlockHasEvent(IBlockBase block, string eventDataName)
        {
            // Only cyclic interrupt events are checked, and any other name returns false.
            if (CyclicInterruptEventData.FullName == eventDataName)
            {
                // Let us check, if there is Event defined, but usually OB1 contains a cyclic event. 
                if (Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB == block.Blocktype && StringDefs.OBSubtypes.EqualsCyclicInterrupt(block.Subtype))
                {
                    return true;
                }

                ICoreObject[] events = InternalUtilities.GetLanguageService<IOBEventManager>((IIECPLObject)block)?.GetEvents(block.CoreObject, eventDataName);
                // Exactly one matching event counts as found. Zero events, several events, or a
                // missing service all return false.
                if (events != null && events.Length == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calculation of the time unit.
        /// </summary>
        /// <param name="block">block</param>
        /// <returns>Time unit</returns>
        internal static TimeUnit CalculateCyclicInterruptTimeunit(IBlockBase block)
        {
            //default is MS_TIME_UNIT
            TimeUnit cyclicInterruptTimeUnit = TimeUnit.MS_TIME_UNIT;
            IInternalFeatureSet featureSet = block.PLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
            // Microseconds are used only when the feature set exists and reports the cyclic-time
            // flag. Otherwise the unit is milliseconds.
            if (featureSet != null && featureSet.IsMddCyclicTimeInMs())
            {
                cyclicInterruptTimeUnit = TimeUnit.MICROS_TIME_UNIT;
            }
            else
            {
                cyclicInterruptTimeUnit = TimeUnit.MS_TIME_UNIT;
            }
            return cyclicInterruptTimeUnit;
        }
        #endregion
    }
}
