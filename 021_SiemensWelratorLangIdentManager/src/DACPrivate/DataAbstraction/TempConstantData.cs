/*
 * An operand record that holds a constant: its init info, string form, symbolic flag and format
 * flags, plus a blob for complex values and a format size.
 */
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame;
using Double = System.Double;
using DateTime = System.DateTime;
using Siemens.Automation.Utilities;
using Siemens.Automation.Utilities.Extensions;
using Siemens.Welrator.Lang.Platform.DOLExternal.Shared;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal class TempConstantData : TempOperandData
    {
        internal IInitInfo InitInfoValue { get; set; }
        public string StringValue { get; set; }
        internal bool IsSymbolic { get; set; }
        public FormatFlags FormatFlags { get; set; }

        internal TempConstantData TmpConstantData => this;

        /// <summary>
        /// ComplexValue and FormatSize are not set by the constructor and start as null and 0.
        /// </summary>
        public CoreBlob ComplexValue { get; set; }

        /// <summary>
        /// Format is not stored here; it is read from and written to InitInfoValue, so it throws
        /// when InitInfoValue is null. Value below works the same way.
        /// </summary>
        public Format Format { get { return InitInfoValue.ConstantFormat; } set { InitInfoValue.ConstantFormat = value; } }
        public int FormatSize { get; set; }
        public Int64 Value { get { return InitInfoValue.LIntVal; } set { InitInfoValue.LIntVal = value; } }

        /// <summary>
        /// The derived constant records rebuild this layer by passing InitInfoValue, StringValue,
        /// IsSymbolic, FormatFlags and TmpOperandData. ComplexValue and FormatSize are not among
        /// them, so a derived record starts with those two at their defaults.
        /// </summary>
        internal TempConstantData(IInitInfo value, string stringValue, bool isSymbolic, FormatFlags formatFlags, TempOperandData tempOperandData) :
            base(tempOperandData.SwType, tempOperandData.DataTypeReference, tempOperandData.BitSize, tempOperandData.TmpIdentData)
        {
            InitInfoValue = value;
            StringValue = stringValue;
            IsSymbolic = isSymbolic;
            FormatFlags = formatFlags;
        }
    }
}
