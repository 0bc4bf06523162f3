#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Status value shown in FBD and LAD editors.
    /// </summary>
    public interface IDebugValueFLD
    {
        string OutputString
        {
            get;
        }

        Format OutputFormat
        {
            get;
        }

        Format DefaultFormat
        {
            get;
        }

        /// <summary>
        /// Formats the value can be shown in; the output format should be one of these.
        /// </summary>
        IList<Format> PossibleFormatList
        {
            get;
        }

        IEnumerable<DebugValueUserFormat> PossibleUserFormatList
        {
            get;
        }

        /// <summary>
        /// returns the 32 bit values of the status value.
        /// </summary>
        /// <remarks>
        /// - SVAL data doesn't contain strings or BCD values
        /// - values in SVAL always use sign and value (INT -> -1 matches to 0xFFFF in SVAL)
        /// - SVAL range: [0, DW#16#CFFFFFFE] ^ [DW#16#D0000003, DW#16#FFFFFFFF]),
        /// every value in this range has a valid representation of the SVAL value.
        /// All other values e.g. DW#16#D0000002.. DW#16#D0000000(neg. region),...).
        /// are invalid and have no representation in SVAL.
        /// - For accessing type LREAL two operands are merged (call GetOperandMerge() )
        /// </remarks>
        int RawValueInteger
        {
            get;
        }

        /// <summary>
        /// returns the 1 bit value of the status value.
        /// Returns always witch type bool.
        /// If the datatype is not of type bool IDebugValueSTX.MONITOR_RETURN_VALUE_NOBOOL
        /// is returned.
        /// </summary>
        bool RawValueBoolean
        {
            get;
        }

        /// <summary>
        /// returns true if the data is valid
        /// </summary>
        bool StatusValid
        {
            get;
        }

        /// <summary>
        /// Returns the age count of the value.
        /// Every call of Update() function or retrieving status values from PLC increments this
        /// counter to indicate the age of the cached value.
        /// </summary>
        int Age
        {
            get;
        }

        /// <summary>
        /// Type information used to interpret the raw value; setting it changes how the value is
        /// formatted.
        /// </summary>
        ISplTypeInfo SplTypeInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Changes OutputFormat and OutputString of the value.
        /// </summary>
        void SetOutputUserFormat(DebugValueUserFormat newUserFormat);
    }
}
