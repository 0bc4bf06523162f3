/*
 * Specializes the ident for a trace signal. An ident is accepted only if ValidateSimaticStorage
 * passes it: it must be a valid storage operand, observable per the syntax check when one exists,
 * and of a supported type class. Each time the base class sets an ident, TryGetValuesFromIdent
 * copies the name, IEC address, type name, type codes, bit size and a display preset into fields
 * that the read-only properties expose. Simple-access and global-access operands take separate
 * paths. Anything else resets the type data to defaults and returns false.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.IdentHandling
{
    /// <summary>
    /// Class holding information about signal idents.
    /// </summary>
    internal sealed class DeviceConfigurationSignalIdent : DeviceConfigurationIdent
    {
        #region Fields

        /// <summary>
        /// Filled only by TryGetValuesFromIdent; it is empty whenever the current ident is
        /// rejected.
        /// </summary>
        private string m_DataType = string.Empty;
        private DateTimeSignalTypeCode m_DateTimeTypeCode;
        private TraceDisplayFormatPreset m_TraceDisplayFormatPreset;
        private uint m_BitSize;
        /// <summary>
        /// Every path of TryGetValuesFromIdent sets this to 0.
        /// </summary>
        private uint m_BitOffset;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationSignalIdent" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="persistent">Set to true to create a persistent ident.</param>
        /// <param name="netId">The net id.</param>
        internal DeviceConfigurationSignalIdent(IServiceProvider services, bool persistent, int netId)
            : base(services, persistent, netId, new MultiLanguageString("SignalNameOrAdressError", typeof(Resources)))
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the ident.
        /// </summary>
        /// <value>The name.</value>
        public string MnemonicAddress
        {
            // Reads the live operand rather than the cached Address. It falls back to Address when
            // the ident is not an operand or the operand is deleted.
            get
            {
                var operand = Ident as IOperand;
                if (operand == null || operand.IsDeleted)
                {
                    return Address;
                }

                return operand.AbsDispString;
            }
        }

        /// <summary>
        /// Gets the type of the date time.
        /// </summary>
        /// <value>The type of the date time.</value>
        public string DataType
        {
            get
            {
                return m_DataType;
            }
        }

        /// <summary>
        /// Gets the type code.
        /// </summary>
        /// <value>The type code.</value>
        public TraceConfigurationSignalTypeCode DataTypeCode
        {
            // Set only inside this class by TryGetValuesFromIdent; it is NoType when the ident is
            // rejected.
            get; 
            private set;
        }

        /// <summary>
        /// Gets the type of the date time.
        /// </summary>
        /// <value>The type of the date time.</value>
        public DateTimeSignalTypeCode DateTimeTypeCode
        {
            get
            {
                return m_DateTimeTypeCode;
            }
        }

        /// <summary>
        /// Gets the size of the bit.
        /// </summary>
        /// <value>The size of the bit.</value>
        public uint BitSize
        {
            get
            {
                return m_BitSize;
            }
        }

        /// <summary>
        /// Gets the bit offset.
        /// </summary>
        /// <value>The bit offset.</value>
        public uint BitOffset
        {
            get
            {
                return m_BitOffset;
            }
        }

        /// <summary>
        /// Gets the preset of the display format.
        /// </summary>
        /// <value>The preset of the display format.</value>
        public TraceDisplayFormatPreset DisplayFormatPreset
        {
            get
            {
                return m_TraceDisplayFormatPreset;
            }
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected internal override bool IsIdentSupported(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck)
        {
            // Supported means only that ValidateSimaticStorage passes; TryGetValuesFromIdent
            // additionally needs ISimpleAccess or IGlobalAccess before it returns true.
            var operand = DeviceConfigurationIdent.ValidateSimaticStorage(ident, syntaxCheck);
            return operand != null;
        }

        /// <inheritdoc />
        protected internal override bool TryGetValuesFromIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck)
        {
            // A validated operand that is neither ISimpleAccess nor IGlobalAccess falls through to
            // the reset at the end and yields false.
            var shres = DeviceConfigurationIdent.ValidateSimaticStorage(ident, syntaxCheck);
            if (shres != null)
            {
                // normal operand
                var operand = ident as ISimpleAccess;
                if (operand != null)
                {
                    // set name and address
                    var internationalAddress = GetInternationalAddress(operand); 
                    // The name rule, when no syntax-check service is available: Display() is used
                    // only if the ident has a non-blank name or no IEC address. Example: an
                    // unnamed absolute operand with a non-empty IEC address keeps an empty name,
                    // so only its address identifies it.
                    var name = string.Empty;
                    if (syntaxCheck != null)
                    {
                        name = syntaxCheck.GetSymbolStringForIdent(ident);
                    }
                    else if (!string.IsNullOrWhiteSpace(ident.Name) || string.IsNullOrWhiteSpace(internationalAddress))
                    {
                        name = ident.Display();
                    }
                    
                    SetTagInformation(name, internationalAddress);

                    // The type name, signal type code and date-time type code all come from this
                    // software type; the codes are mapped from its type class.
                    var swType = operand.Type;
                    var swTypeClass = swType.TypeClass;

                    // set further information
                    m_DataType = swType.Name;
                    this.DataTypeCode = TypeCodeHelper.GetSignalTypeCode(swTypeClass);
                    m_DateTimeTypeCode = TypeCodeHelper.GetDateTimeSignalTypeCode(swTypeClass);
                    m_BitSize = operand.BitSize;
                    m_BitOffset = 0;

                    // The preset follows the type class; for example, a REAL operand gets
                    // Dec_Float32.
                    var presetType = GetDisplayFormatPreset(swType);
                    m_TraceDisplayFormatPreset = presetType;

                    return true;
                }

                // global variable access
                var globalOperand = ident as IGlobalAccess;
                if (globalOperand != null)
                {
                    // Unlike the simple-access path, the name here is always Display(), even when
                    // a syntax-check service exists.
                    SetTagInformation(globalOperand.Display(), GetInternationalAddress(globalOperand));
                    var swType = globalOperand.Type;
                    var swTypeClass = swType.TypeClass;

                    // set further information
                    m_DataType = swType.Name;
                    this.DataTypeCode = TypeCodeHelper.GetSignalTypeCode(swTypeClass);
                    m_DateTimeTypeCode = TypeCodeHelper.GetDateTimeSignalTypeCode(swTypeClass);
                    m_BitSize = globalOperand.BitSize;
                    m_BitOffset = 0;

                    var presetType = GetDisplayFormatPreset(swType);
                    m_TraceDisplayFormatPreset = presetType;

                    return true;
                }
            }

            // A rejected ident still shows its display text. With a null ident the current Name is
            // kept, so a typed value survives a failed parse; the address is cleared.
            if (ident != null)
            {
                SetTagInformation(ident.Display(), string.Empty);
            }
            else
            {
                SetTagInformation(base.Name, string.Empty);
            }

            // Resets every type field so that no data from a previously set ident remains.
            // Hex_4Chars matches the default branch of GetDisplayFormatPreset.
            m_DataType = string.Empty;
            DataTypeCode = TraceConfigurationSignalTypeCode.NoType;
            m_DateTimeTypeCode = default(DateTimeSignalTypeCode);
            m_BitSize = 0;
            m_BitOffset = 0;
            TraceDisplayFormatPreset presetType1 = TraceDisplayFormatPreset.Hex_4Chars;
            m_TraceDisplayFormatPreset = presetType1;

            return false;
        }

        /// <summary>
        /// Maps the type class to a display preset. BOOL gives 16-bit binary with blanks, and REAL
        /// or LREAL give 32-bit float. Every listed integer and bit-string class, signed or
        /// unsigned and including the 64-bit LINT, ULINT and LWORD, gives signed 32-bit decimal.
        /// Example: UDINT yields Dec_SignedInt32. Any other class yields Hex_4Chars.
        /// </summary>
        private static TraceDisplayFormatPreset GetDisplayFormatPreset(ISplSwType operandSoftwareType)
        {
            switch (operandSoftwareType.TypeClass)
            {
                case TypeClass.BOOL:
                    return TraceDisplayFormatPreset.Bin_16BitsWithBlanks;
                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.INT:
                case TypeClass.DWORD:
                case TypeClass.DINT:
                case TypeClass.ULINT:
                case TypeClass.LINT:
                case TypeClass.LWORD:
                case TypeClass.USINT:
                case TypeClass.UINT:
                case TypeClass.UDINT:
                case TypeClass.SINT:
                    return TraceDisplayFormatPreset.Dec_SignedInt32;
                case TypeClass.REAL:
                case TypeClass.LREAL:
                    return TraceDisplayFormatPreset.Dec_Float32;
                default:
                    return TraceDisplayFormatPreset.Hex_4Chars;
            }
        }

        #endregion
    }
}
