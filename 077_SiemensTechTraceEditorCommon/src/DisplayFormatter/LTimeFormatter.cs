/*
 * Shows a value as a signed duration through LTime, after converting it to the unit LTime expects.
 * Values that overflow a long go to the base hex fallback, and the fallback receives the scaled
 * value.
 */
using System;
using Siemens.TechTrace.Editor.Common.DataTypes;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class LTimeFormatter : DateTimeFormatterBase
    {
        public LTimeFormatter(DateTimeSignalTypeCode dateTimeTypeCode)
        {
            DateTimeTypeCodeToFormat = dateTimeTypeCode;
        }

        /// <summary>
        /// Set once by the constructor. It decides whether and how much the value is scaled.
        /// </summary>
        private DateTimeSignalTypeCode DateTimeTypeCodeToFormat { get; }

        public override string Format(double value)
        {
            try
            {
                // t_timespan values are taken as already in the right unit. Every other code is
                // multiplied by the factor from DateTimeHelper.
                if (DateTimeTypeCodeToFormat != DateTimeSignalTypeCode.t_timespan)
                    value = value * DateTimeHelper.DateTimeTypesMultiplierCorrectionInNs(DateTimeTypeCodeToFormat);

                // Convert.ToInt64 rounds to the nearest integer and throws OverflowException for
                // NaN and out-of-range values, so negative durations are kept.
                var unsignedLTimeValueInNs = Convert.ToInt64(value);
                return LTime.GetInFormatSignedDuration(unsignedLTimeValueInNs);
            }
            catch (OverflowException)
            {
                // At this point value may already be scaled, so the hex fallback shows the scaled
                // number, not the original input.
                return base.Format(value);
            }
        }
    }
}
