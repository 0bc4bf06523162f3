using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic.Enums;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Static validity checks for VAT operands, constants and addresses. Most of them delegate to
    /// VatValidationHelper.
    /// </summary>
    internal class VatValidator
    {
        private static IVatValidator m_Instance;

        #region internal static IVatValidator Instance

        /// <summary>
        /// Gets the singleton instance of the VatValidator.
        /// </summary>
        internal static IVatValidator Instance
        {
            get
            {
                // Created lazily without locking. Concurrent first calls can create more than one
                // instance, but the instance has no state.
                if (null == m_Instance)
                {
                    m_Instance = new VatValidatorInstance();
                }
                return m_Instance;
            }
        }

        #endregion

        private class VatValidatorInstance : IVatValidator
        {
            public bool IsSyntaxErrorOperand(string strVal, IIdent ident)
            {
                return VatValidator.IsSyntaxErrorOperand(strVal, ident);
            }

            public bool IsOperandTypeSupported(TypeClass type)
            {
                return VatValidator.IsOperandTypeSupported(type);
            }

            public bool IsDataTypeErrorOperand(IIdent ident)
            {
                return VatValidator.IsDataTypeErrorOperand(ident);
            }
        }

        #region internal static IsOperandRangeSupported() (OperandRange)

        /// <summary>
        /// Returns true, if the given OperandRange is supported by VAT (For SimatiC and Standard Plc).
        /// </summary>
        /// <param name="range">OperandRange to check.</param>
        /// <returns>True, if the given OperandRange is supported by VAT, false otherwise.</returns>
        internal static bool IsOperandRangeSupported(OperandRange range)
        {
            return VatValidationHelper.IsOperandRangeSupported(range);
        }

        #endregion

        #region internal static IsOperandTypeSupported() (TypeClass)

        /// <summary>
        /// Returns true, if the given TypeClass is supported by VAT (For SimatiC and Standard Plc). The given
        /// TypeClass is interpreted as plain type (without OFFSET_ types, etc).
        /// </summary>
        /// <param name="type">Type to check.</param>
        /// <returns>True, if the given type is supported by VAT, false otherwise.</returns>
        internal static bool IsOperandTypeSupported(TypeClass type)
        {
            return VatValidationHelper.IsOperandTypeSupported(type, false);
        }

        #endregion

        #region internal static CanCreateDebugDataAddressFor() (IOperand)

        /// <summary>
        /// Returns true if VAT can retrieve the data of the operand.
        /// The operand has to be not void, a valid Simatic operand and has to be of a supported data type.
        /// </summary>
        /// <param name="operand">operand to check.</param>
        /// <returns>Returns true if VAT can retrieve the data of the operand, false otherwise.</returns>
        internal static bool CanCreateDebugDataAddressFor(IOperand operand)
        {
            if (null == operand)
            {
                return false;
            }
            // An operand with neither a defined width nor a bit size has no memory to read.
            if ((OperandWidth.UNDEFINED == operand.Width) && (0 == operand.BitSize))
            {
                return false;
            }
            // Hardware types are mapped to their base type before the support check. The true
            // argument accepts the extended set that the plain IsOperandTypeSupported excludes.
            TypeClass typeClass = HWOperandTypeMapping.HWTypeToBaseType(operand.Type.TypeClass);
            return VatValidationHelper.IsOperandTypeSupported(typeClass, true);
        }

        #endregion

        #region internal static IsTRef() (IIdent)

        internal static bool IsTRef(IIdent ident)
        {
            return VatValidationHelper.IsTRef(ident);
        }

        #endregion

        #region internal static IsOperandOffsetInvalid() (IIdent)

        /// <summary>
        /// Returns true if a given operand has an invalid address.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns>Returns true if a given operand has an invalid address.</returns>
        internal static bool IsOperandOffsetInvalid(IIdent ident)
        {
            if (null == ident)
                return false;
            if (!(ident is ISimaticStorage))
                return false;
            ISimaticStorage operand = (ISimaticStorage)ident;
            if ((operand.IdentState & IdentState.ADDRESS_INVALID) > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region internal static IsSyntaxErrorConstant() (string, IIdent)

        /// <summary>
        /// A null string is always an error. An empty string with no ident is an empty row and is
        /// accepted. A non-empty string is valid only if it parsed to a valid IConstant.
        /// </summary>
        internal static bool IsSyntaxErrorConstant(string strVal, IIdent ident)
        {
            if (null == strVal)
            {
                return true;
            }

            if (string.IsNullOrEmpty(strVal) && (null == ident))
	        {
		        return false;
	        }

	        if (null == ident)
	        {
		        return true;
	        }
	        if (!ident.IsValid())
	        {
		        return true;
	        }
	        if (!string.IsNullOrEmpty(strVal) && !(ident is IConstant))
	        {
		        return true;
	        }
	        return false;
        }

        #endregion

        #region internal static ConstantFitsOperandRange() (ICoreObject, IDebugService, ISimaticStorage, IConstant, Format)

        /// <summary>
        /// Despite the name, this returns true only when the constant does NOT fit the operand.
        /// Every missing input, and FMT_DEFAULT, returns false.
        /// </summary>
        internal static bool ConstantFitsOperandRange(ICoreObject target, IDebugService debugService, ISimaticStorage operand, IConstant constant, Format format)
        {
            bool isOutOfRange = false;
            if (null == target)
            {
                return false;
            }
            if (null == debugService)
            {
                return false;
            }
            if (null == operand)
            {
                return false;
            }
            if (null == constant)
            {
                return false;
            }
            if (Format.FMT_DEFAULT == format)
            {
                return false;
            }

            IDebugDevice debugDevice = debugService.GetDevice(target);
            if (null == debugDevice)
            {
                return false;
            }

            // Each early return disposes exactly the debug objects created so far, so no device or
            // address handle is left open.
            IDebugDataAddress debugDataAddress = debugDevice.CreateDataAddress(operand);
            if (null == debugDataAddress)
            {
                // Object was disposed, hence it might happen, that getting the debugDataAddress yields null.
                debugDevice.Dispose();
                debugDevice = null;
                return false;
            }

            IDebugValue debugValue = debugDevice.CreateDebugValue(constant);
            if (null == debugValue)
            {
                debugDataAddress.Dispose();
                debugDataAddress = null;
                debugDevice.Dispose();
                debugDevice = null;
                return false;
            }

            // The format must be set before the fit check, because the same constant can fit or
            // not depending on how it is interpreted.
            debugValue.OutputFormat = format;
            // The method IsFitForDataAddress checks, if a value fits into a data address.

            if (null == debugValue.IsFitForDataAddress(debugDataAddress))
            {
                // Following error in debug service, output value will be limited to max value of operand
                isOutOfRange = true;
            }

            debugDataAddress.Dispose();
            debugDataAddress = null;
            debugValue.Dispose();
            debugValue = null;
            debugDevice.Dispose();
            debugDevice = null;

            return isOutOfRange;
        }

        #endregion

        #region internal static GetOperandRange() (ISimaticStorage)

        /// <summary>
        /// Returns the operand type of an operand.
        /// </summary>
        /// <param name="operand">Operand, of which the type is to be retrieved.</param>
        /// <returns>The operand type of an operand. Returns OperandRange.NO_RANGE_INDICATES if operand
        /// is not specified (undefined).</returns>
        internal static OperandRange GetOperandRange(ISimaticStorage operand)
        {
            return VatValidationHelper.GetOperandRange(operand);
        }

        #endregion

        #region internal static CalculateBitNumber() (ISimaticStorageExtended)

        /// <summary>
        /// The bit within a byte: for example, an absolute bit offset of 83 gives bit 3. For LONG
        /// bit ranges the offset is already a byte offset, so the bit number is 0.
        /// </summary>
        internal static uint CalculateBitNumber(ISimaticStorageExtended operand)
        {
            if (null == operand)
            {
                throw new ArgumentNullException("operand");
            }
            uint bitNumber = uint.MaxValue;
            uint offsetByte = operand.AbsOffset;
            OperandRange range = VatValidator.GetOperandRange(operand);
            //
            // Addresses with LONG operand ranges must not be displayed, but are
            // valid and acceptable as operand! Hence here we have to deal with
            // the internal bit range including LONG representations, but we
            // must not export that presentation outside the VAT.
            // That is, we use internal operand range LONG* here, and
            // external operand range MEMBER*_SIMACCMODIFIER for the X brick.
            //
            if (range == OperandRange.LONG_BIT || range == OperandRange.LONG_BIT_SIMACCMODIFIER)
            {
                bitNumber = 0;
            }
            else
            {
                bitNumber = offsetByte % 8;
            }
            return bitNumber;
        }

        #endregion

        #region internal static CalculateByteNumber() (ISimaticStorageExtended)

        /// <summary>
        /// For example, an absolute bit offset of 83 gives byte 10. For LONG bit ranges the offset
        /// is already a byte offset and is returned unchanged.
        /// </summary>
        internal static uint CalculateByteNumber(ISimaticStorageExtended operand)
        {
            if (null == operand)
            {
                throw new ArgumentNullException("operand");
            }
            uint byteNumber = uint.MaxValue;
            uint offsetByte = operand.AbsOffset;
            OperandRange range = VatValidator.GetOperandRange(operand);
            //
            // Addresses with LONG operand ranges must not be displayed, but are
            // valid and acceptable as operand! Hence here we have to deal with
            // the internal bit range including LONG representations, but we
            // must not export that presentation outside the VAT.
            // That is, we use internal operand range LONG* here, and
            // external operand range MEMBER*_SIMACCMODIFIER for the X brick.
            //
            if (range == OperandRange.LONG_BIT || range == OperandRange.LONG_BIT_SIMACCMODIFIER)
            {
                byteNumber = offsetByte;
            }
            else
            {
                byteNumber = offsetByte / 8;
            }
            return byteNumber;
        }

        #endregion

        #region internal static IsOperandValid() (string, IIdent)

        /// <summary>
        /// Tests whether the specified string represents a valid access address.
        /// </summary>
        /// <param name="ident">The identifier on which the existence and the possibility of a syntax error are tested.
        /// May be null or not contain a valid operand, but then operand must be empty (string emptyness test instead of nullness test).</param>
        /// <param name="operand">The text in "address" column or "operand" column of VAT table.</param>
        /// <returns> true = Operand is valid or a comment string,
        /// false = Operand in the "address" column is invalid </returns>
        /* Copied from VarTable; we need a unique method to check for operand errors. */
        // see also issue +33996: the method is susceptible to other errors than syntax errors
        internal static bool IsValid(IIdent ident, string operand)
        {
            // A row is valid only if it has neither a syntax error nor a data type or address
            // error.
            return (!IsSyntaxErrorOperand(operand, ident) && !IsDataTypeErrorOperand(ident));
        }

        internal static bool IsSyntaxErrorOperand(string strVal, IIdent ident)
        {
            if (null == strVal)
            {
                return true;
            }

            // An empty cell with no ident counts as an empty row, not as an error.
            if (string.IsNullOrEmpty(strVal) && (null == ident))
            {
                return false;
            }

            return VatValidationHelper.IsSyntaxErrorOperand(ident);
        }

        #endregion

        #region internal static IsInvalidAbsDisplayString() (IVatInputString, string)

        /// <summary>
        /// Tests, whether the entered address represents a valid absolute operand.
        /// The given syntaxCheck object should be configured correctly with all relevant target infos, which affect
        /// the validity of an operand.
        /// </summary>
        /// <param name="syntaxCheck">The syntax check.</param>
        /// <param name="str">The string to check.</param>
        /// <returns>True, if the entered string is not empty and does not represent a valid operand, false otherwise.</returns>
        internal static bool IsInvalidAbsDisplayString(IVatInputString syntaxCheck, string str)
        {
            // Empty input is never reported as invalid, so blank cells pass.
            if (String.IsNullOrEmpty(str))
            {
                return false;
            }
            return !syntaxCheck.RepresentsAbsoluteOperand(str);
        }

        #endregion

        #region internal static OperandIsValidStructuredTagAccess() (ISimaticStorage)

        internal static bool OperandIsValidStructuredTagAccess(ISimaticStorage operand)
        {
            var stAccess = operand as IStructuredTagAccess;
            if (null == stAccess)
            {
                return false;
            }
            if ((stAccess.IdentState & IdentState.PARENT_NOT_FOUND) != 0)
            {
                return false;
            }
            if ((stAccess.IdentState & IdentState.ADDRESS_INVALID) != 0)
            {
                return false;
            }
            return stAccess.IsValid();
        }

        #endregion

        #region internal static AddressIsOutOfRange() (IIdent)

        /// <summary>
        /// Reads only the flag set by the ident itself. It does not recompute any bounds.
        /// </summary>
        internal static bool AddressIsOutOfRange(IIdent ident)
        {
            if (null == ident)
            {
                return false;
            }
            return ((ident.IdentState & IdentState.ADDRESS_OUT_OF_RANGE) > 0);
        }

        #endregion

        #region internal static IsAddressInformationInvalid() (ISimaticStorage)

        /// <summary>
        /// Returns true if specified value (.Offset or .Bit) within operand is out of the valid range.
        /// </summary>
        /// <param name="operand">The operand.</param>
        /// <returns>True if specified value (.Offset or .Bit) within operand is out of the valid range.
        /// False otherwise.</returns>
        internal static bool IsAddressInformationInvalid(ISimaticStorage operand)
        {
            // Invalid by default. A null operand, or one that is neither a simple nor a global
            // access, keeps offsetByte at uint.MaxValue and therefore fails the bound check.
            bool isOutOfRange = true;
            if (null != operand)
            {
                uint lowerBoundDataBlockNumber = 0;
                //Maximum 5 characters can be used for the offset address, i.e. maximum value is 65535
                uint upperBoundOffAddress = 65535;
                // Maximum 1 character can be used for the bit address, i.e. maximum value is 7
                uint lowerBoundBitAddress = 0;
                uint upperBoundBitAddress = 7;

                if (operand is IGlobalAccess)
                {
                    // Global accesses get a much larger offset bound than the 5-digit limit.
                    upperBoundOffAddress = 16777216;
                }

                uint bitNumber = uint.MaxValue;
                uint offsetByte = uint.MaxValue;
                if (operand is ISimpleAccess || operand is IGlobalAccess)
                {
                    bitNumber = CalculateBitNumber(operand as ISimaticStorageExtended);
                    offsetByte = CalculateByteNumber(operand as ISimaticStorageExtended);
                }
                // The lower bounds are 0 on unsigned values, so only the upper bounds can actually
                // reject a value.
                if (lowerBoundDataBlockNumber <= offsetByte && offsetByte <= upperBoundOffAddress && lowerBoundBitAddress <= bitNumber && bitNumber <= upperBoundBitAddress)
                {
                    isOutOfRange = false;
                }
            }
            return isOutOfRange;
        }

        #endregion

        #region internal static IsDataTypeErrorOperand() (IIdent)

        internal static bool IsDataTypeErrorOperand(IIdent ident)
        {
            if (null == ident)
            {
                return false;
            }
            if (!(ident is ISimaticStorage))
            {
                return false;
            }
            ISimaticStorage operand = (ISimaticStorage)ident;
            // The helper's data type check comes first. The address bounds are then checked only
            // when the ident has not already flagged its address as out of range.
            if (VatValidationHelper.IsDataTypeErrorOperand(ident, true))
            {
                return true;
            }
            if ((ident.IdentState & IdentState.ADDRESS_OUT_OF_RANGE) == 0)
            // Only checked when the ident does not already flag its address as out of range.
            {
                if (IsAddressInformationInvalid(operand))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
