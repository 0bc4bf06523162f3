/*
 * Shows a bool signal as "0" or "1". The constructor rejects every type code except bool with an
 * ArgumentException.
 */
using System;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class BooleanFormatter : IDisplayFormatter
    {
        public BooleanFormatter(TraceConfigurationSignalTypeCode typeCode)
        {
            if (typeCode != TraceConfigurationSignalTypeCode.@bool)
                throw new ArgumentException($"Unsupported type '{typeCode}'", nameof(typeCode));
        }

        public string Format(double value)
        {
            // Only an exact zero gives "0". Negatives, fractions and NaN all give "1", because NaN
            // never compares equal to 0.
            return value == 0 ? "0" : "1";
        }
    }
}
