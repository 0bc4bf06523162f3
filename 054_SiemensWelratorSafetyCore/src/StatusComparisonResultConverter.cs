/*
 * Maps two kinds of failsafe comparison result onto OnlineCompareState for the online/offline
 * comparison status. CanConvertTo declares OnlineCompareState as a supported target. ConvertTo
 * checks the runtime type of the value, runs the matching switch and returns the resulting state.
 * A value of any other type is passed to the base TypeConverter. Several results collapse onto one
 * state, and unlisted values are mapped to NotKnown instead of raising an error.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core
{

    /// <summary>
    /// Converts failsafe comparison results to an OnlineCompareState.
    /// </summary>
    public class StatusComparisonResultConverter : TypeConverter
    {
        /// <summary>
        /// Converts the object to the given destination type.
        /// </summary>
        /// <param name="context">Format context.</param>
        /// <param name="destinationType">The type the Object should be converted to.</param>
        /// <returns>Returns true if the destinationType is supported.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // OnlineCompareState is the only target added on top of the base converter's own
            // targets.
            if (destinationType == typeof(OnlineCompareState))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the specified value to the given type.
        /// </summary>
        /// <param name="context">Format context</param>
        /// <param name="culture">Culture to be used.</param>
        /// <param name="value">Value that should be converted.</param>
        /// <param name="destinationType">Type the value should be converted to.</param>
        /// <returns>Converted Object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // NotKnown is the starting value. It is also what NoOnlineConnection and each default
            // branch produce.
            OnlineCompareState convertedValue = OnlineCompareState.NotKnown;
            
            if (value is FailsafeProtectionLeafComparisonResult)
            {
                // Protection results distinguish password or ID class changes from logical
                // changes, and either kind may be combined with a modification flag.
                switch ((FailsafeProtectionLeafComparisonResult)value)
                {
                    case FailsafeProtectionLeafComparisonResult.DifferentPasswordOrIdClass:
                        convertedValue = OnlineCompareState.NotCompatible;
                        break;
                    // A password or ID class difference together with a modification is shown as
                    // online more recent. Without the modification it is shown as NotCompatible.
                    case FailsafeProtectionLeafComparisonResult.DifferentPasswordOrIdClassAndModified:
                        convertedValue = OnlineCompareState.OnlineMoreRecent;
                        break;
                    case FailsafeProtectionLeafComparisonResult.Identical:
                    // A modification alone does not count as a difference, so IdenticalButModified
                    // is reported as Ok, the same as Identical.
                    case FailsafeProtectionLeafComparisonResult.IdenticalButModified:
                        convertedValue = OnlineCompareState.Ok;
                        break;
                    case FailsafeProtectionLeafComparisonResult.LogicallyDifferent:
                        convertedValue = OnlineCompareState.Differences;
                        break;
                    case FailsafeProtectionLeafComparisonResult.LogicallyDifferentButModified:
                    // LogicallyDifferentButModified and a change of protection properties both
                    // mean the offline side is more recent. Plain LogicallyDifferent shows only as
                    // Differences.
                    case FailsafeProtectionLeafComparisonResult.ProtectionPropertiesChanged:
                        convertedValue = OnlineCompareState.OfflineMoreRecent;
                        break;
                    case FailsafeProtectionLeafComparisonResult.NoOnlineConnection:
                        convertedValue = OnlineCompareState.NotKnown;
                        break;
                    // Unlisted protection results fall back to NotKnown rather than throwing,
                    // unlike the switch in SafetyModeConverter.
                    default:
                        convertedValue = OnlineCompareState.NotKnown;
                        break;
                }
            }
            else if (value is FailsafeGeneralLeafComparisonResult)
            {
                // General results map one to one, except that two different cases both produce
                // NotCompatible.
                switch ((FailsafeGeneralLeafComparisonResult)value)
                {
                    case FailsafeGeneralLeafComparisonResult.Identical:
                        convertedValue = OnlineCompareState.Ok;
                        break;
                    case FailsafeGeneralLeafComparisonResult.DependenciesChanged:
                        convertedValue = OnlineCompareState.NotCompatible;
                        break;
                    // An online change combined with different safety logic is treated like
                    // changed dependencies, as NotCompatible.
                    case FailsafeGeneralLeafComparisonResult.OnlineChangedButSafetyLogicDifferent:
                        convertedValue = OnlineCompareState.NotCompatible;
                        break;
                    case FailsafeGeneralLeafComparisonResult.SafetyLogicDifferent:
                        convertedValue = OnlineCompareState.Differences;
                        break;
                    // The BothCpuDifferent results pass their recency direction straight through
                    // to the matching OnlineCompareState.
                    case FailsafeGeneralLeafComparisonResult.OfflineMoreRecentBothCpuDifferent:
                        convertedValue = OnlineCompareState.OfflineMoreRecent;
                        break;
                    case FailsafeGeneralLeafComparisonResult.OnlineMoreRecentBothCpuDifferent:
                        convertedValue = OnlineCompareState.OnlineMoreRecent;
                        break;
                    case FailsafeGeneralLeafComparisonResult.NoOnlineConnection:
                        convertedValue = OnlineCompareState.NotKnown;
                        break;
                    default:
                        convertedValue = OnlineCompareState.NotKnown;
                        break;
                }
            }
            else
            {
                // A value of any other type, including null, is left to the base TypeConverter
                // instead of defaulting to NotKnown.
                return base.ConvertTo(context, culture, value, destinationType);
            }
            
            // The mapped state is returned boxed.
            return convertedValue;
        }
    }
}
