using System.Collections.Generic;

#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

    /// <summary>
    /// Status value shown in the STL editor.
    /// </summary>
    public interface IDebugValueSTX
    {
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
        /// Format currently used for OutputString.
        /// </summary>
        Format OutputFormat
        {
            get;
        }

        /// <summary>
        /// This property returns the output of the value to display as string.
        /// </summary>
        string OutputString
        {
            get;
        }

        /// <summary>
        /// Formats the user may choose for this value.
        /// </summary>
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
        /// <value>The raw value boolean.</value>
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
        /// Changes the OutputFormat and OutputString of the value.
        /// Reevaluation of the RawValues is initialized.
        /// </summary>
        /// <param name="newUserFormat">The new format to use for presenting the value.</param>
        void SetOutputUserFormat(DebugValueUserFormat newUserFormat);

        /// <summary>
        /// This property can be used to register a debug value in the register task card with 'F5'.
        /// It is a special property for STL. The statement address must be added to the debug value.
        /// </summary>
        IDebugValue DebugValueForRegisterTaskCard
        {
            get;
        }
    }
}
