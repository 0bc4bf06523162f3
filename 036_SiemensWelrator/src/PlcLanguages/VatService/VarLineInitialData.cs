using System;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// Container for the initial data used to create a local VAT line.
    /// </summary>
    public class VarLineInitialData : IVarLineInitialData
    {
        /// <summary>
        /// Name or address of the VAT line operand. Is used to create a
        /// <see cref="VarTableContainers.OperandNameOrAddress"/> object.
        /// </summary>
        public string OperandNameOrAddress { get; private set; }

        /// <summary>
        /// Optional value of the 'Format' column. If not set, an appropriate default value
        /// will be set by the local VAT object depending on the
        /// <see cref="VarLineInitialData.OperandNameOrAddress"/>.
        /// This is normally the format of the PLC-VAT line.
        /// null is used to ignore this member, it is not overridden.
        /// Default: null.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Optional value of the 'Type' column. If not set, an appropriate default value
        /// will be set by the local VAT object depending on the
        /// <see cref="VarLineInitialData.OperandNameOrAddress"/>.
        /// This is normally the datatype of the PLC-VAT line.
        /// null is used to ignore this member, it is not overridden.
        /// Default: null.
        /// </summary>
        public string OperandType { get; set; }

        /// <summary>
        /// Optional value of the 'Modify' column.
        /// null is used to ignore this member, it is not overridden.
        /// Default: null.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Optional value of the 'Comment' column.
        /// null is used to ignore this member, it is not overridden.
        /// Default: null.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Constructor with the name or address of the operand of the VAT_PLC line.
        /// </summary>
        /// <param name="operandNameOrAddress">
        /// Name or address of the VAT_PLC operand. Is used to create a
        /// <see cref="VarTableContainers.OperandNameOrAddress"/> object.
        /// </param>
        public VarLineInitialData(string operandNameOrAddress)
        {
            // Only the operand is required. The optional columns stay null, which makes the local
            // VAT object use its own defaults for Format and OperandType and leave Value and
            // Comment unset.
            if (operandNameOrAddress == null)
                throw new ArgumentNullException("operandNameOrAddress");

            // Private setter: the operand is fixed after construction, while the optional columns
            // can still be set by the caller.
            OperandNameOrAddress = operandNameOrAddress;
        }
    }
}
