using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Automation.DomainServices.Library.CompilerServices;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.Services;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Provides the access to the PLC compiler methods which are needed for parsing and checking of variables for runtime debugging.
    /// </summary>
    public sealed class DebugSyntaxCheck : IDebugSyntaxCheck, IVatInputString
    {
        #region Private Fields
        private ICoreObject m_ControllerTarget;
        private IVatSyntaxCheck m_VatSyntaxCheck;
        private readonly IIdentManagerCookie m_IdentManagerCockie;
        private DebugDevice m_DebugDevice;
        private bool m_Disposed;
        #endregion

        #region Properties

        internal IIdentManagerExternal IdentManager
        {
            get { return m_VatSyntaxCheck.IdentManager; }
        }
        #endregion

        #region Methods
        #region Constructor

        /// <summary>
        /// Creates a new CheckSyntax instance and registers the IdentManager and the FeedbackContext to the Vat InputString service.
        /// </summary>
        /// <param name="debugService">The DebugService instance.</param>
        /// <param name="identManager">The identManager, which should be used for the Vat InputString service.</param>
        /// <param name="controllerTarget">The raw target for example a PLC instance.</param>
        /// <param name="feedback">The feedback context which should be used for the Vat InputString service.</param>
        internal DebugSyntaxCheck(IDebugService debugService, IIdentManagerExternal identManager, ICoreObject controllerTarget, IFeedbackContext feedback)
        {
            if (debugService == null) { throw new ArgumentNullException("debugService"); }
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (controllerTarget == null) { throw new ArgumentNullException("controllerTarget"); }
            if (feedback == null) { throw new ArgumentNullException("feedback"); }

            m_ControllerTarget = controllerTarget;
            // The component is loaded by name, and the cast throws if the loaded object does not
            // implement IVatSyntaxCheck.
            m_VatSyntaxCheck = (IVatSyntaxCheck)debugService.WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.VatSyntaxCheck");
            // Both values must be set before any parse call, because ParseValue logs through
            // FeedbackContext.
            m_VatSyntaxCheck.IdentManager = identManager;
            m_VatSyntaxCheck.FeedbackContext = feedback;
            // The registration is held for the lifetime of this instance and released in
            // Dispose(bool).
            m_IdentManagerCockie = identManager.Register(IdentManagerRegisterMode.Permanent);

            // This is a hard cast, so a device of another type throws here. This instance owns the
            // device and disposes it.
            m_DebugDevice = (DebugDevice)debugService.GetDevice(controllerTarget);
        }
        #endregion
        #region IDebugSyntaxCheck-Members

        /// <summary>
        /// Parses an input string representing a variable in VAT syntax to its internal representation.
        /// </summary>
        /// <param name="dataAddress">The string which should be parsed. e.g. db_firstAddress[*] -> result contains all variables und all elements of arrays; a.b,c.d -> result contains a.b. and c.d; a-b -> result contains a only .</param>
        /// <param name="addressIdent">The resulting internal var representation.</param>
        /// <param name="error">If an error occurred this value is set by IVatSyntaxCheck.</param>
        /// <returns>Returns true when the parsing operation is successful.</returns>
        public bool ParseAddress( string dataAddress, out IStorage addressIdent, out IMessageCell error )
        {
            if (dataAddress == null)
                throw new ArgumentNullException("dataAddress");

            //                                                 exportRelevant
            error = null;
            bool result = m_VatSyntaxCheck.ParseAddress( dataAddress, out IIdent ident, null,
                                                         false );
            addressIdent = ident as IStorage;
            // Parsing fails in three cases: a false result, a pending error cell despite a true
            // result, or an ident that is not an IStorage. In the last case error can be null.
            if (!result || m_VatSyntaxCheck.ErrorMessageCell != null || addressIdent == null)
            {
                error = m_VatSyntaxCheck.ErrorMessageCell;
                // The cell is cleared so the next parse does not report a stale message.
                m_VatSyntaxCheck.ClearErrorMessages();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses an input string representing a value for a variable to its internal representation.
        /// </summary>
        /// <param name="modifyValue">The string which should be parsed.</param>
        /// <param name="valueIdent">The resulting const representation.</param>
        /// <param name="error">If an error occured this value is set by IVatCompiler.</param>
        /// <returns>Returns true when the parsing operation is successful.</returns>
        public bool ParseValue( string modifyValue, out IConstant valueIdent, out IMessageCell error )
        {
            if (modifyValue == null)
                throw new ArgumentNullException("modifyValue");

            // Automatic format and an undefined type class leave both to be inferred by the syntax
            // check.
            return ParseValue( modifyValue, Format.Automatic,
                               TypeClass.Undefined, out valueIdent, out error );
        }

        /// <summary>
        /// Parses an input string representing a value for a variable to its internal representation.
        /// </summary>
        /// <param name="modifyValue">The string which should be parsed.</param>
        /// <param name="format">Enum that represents the format of the value.</param>
        /// <param name="operandType">The type class of the operand.</param>
        /// <param name="valueIdent">The resulting const representation.</param>
        /// <param name="error">If an error occured this value is set by IVatCompiler.</param>
        /// <returns>Returns true when the parsing operation is successful.</returns>
        public bool ParseValue( string modifyValue,
                                         Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format format,
                                         TypeClass operandType,
                                         out IConstant valueIdent,
                                         out IMessageCell error )
        {
            if (modifyValue == null)
                throw new ArgumentNullException("modifyValue");

            valueIdent = null;
            error = null;
            bool result = m_VatSyntaxCheck.ParseValue( modifyValue, format, operandType, out IConstant constValue,  null);

            if (result && constValue != null)
            {
                // The constant is deposited in the device's depository. Callers release the
                // returned ident again through ReleaseIdent.
                valueIdent = m_DebugDevice.IdentDepository.DepositIdent( constValue ) as IConstant;
                if (valueIdent.IdentState != IdentStates.Valid)
                {
                    // A message is logged only when a feedback context exists. Without one, error
                    // stays null unless a pending syntax-check cell is found below.
                    if (m_VatSyntaxCheck.FeedbackContext != null)
                    {
                        error = m_VatSyntaxCheck.FeedbackContext.Log( "FeedbackBlocklogic", "BL_VATSYNTAX_PARSEVALUE", DisplayStrategy.Show, new MessageCellParameters( null, null, true, new object[] { modifyValue } ) );
                    }
                    result = false;
                }
            }

            // This runs whatever the result is. A pending syntax-check cell replaces the message
            // logged above and is then cleared.
            if (m_VatSyntaxCheck.ErrorMessageCell != null)
            {
                error = m_VatSyntaxCheck.ErrorMessageCell;
                m_VatSyntaxCheck.ClearErrorMessages();
            }

            // A new generated now unregistered constant value should have no xrefs, so
            // delete it to not flood the memory
            if ((constValue != null) && (constValue.Locations == null || !constValue.Locations.Any()))
            {
                constValue.DeleteReference();
            }

            return result;
        }

        /// <summary>
        /// Parses an input string representing a variable in VAT syntax to its internal representation.
        /// </summary>
        /// <param name="dataAddress">The string which should be parsed. e.g. db_firstAddress[*] -> result contains all variables und all elements of arrays; a.b,c.d -> result contains a.b. and c.d; a-b -> result contains a only .</param>
        /// <param name="debugDataAddress">The resulting internal debug data address.</param>
        /// <param name="error">If an error occurred this value is set by IVatSyntaxCheck.</param>
        /// <returns>Returns true when the parsing operation is successful.</returns>
        public bool ParseAddress(string dataAddress, out IDebugDataAddress debugDataAddress, out IMessageCell error)
        {
            if (dataAddress == null)
                throw new ArgumentNullException("dataAddress");

            debugDataAddress = null;
            error = null;

            //                                                 exportRelevant
            bool result = m_VatSyntaxCheck.ParseAddress(dataAddress, out IIdent addressIdent, null,
                                                            false );

            // The parse must succeed, leave no error cell and yield an IStorage. IsStorageValid
            // then rejects operands the debugger cannot watch.
            if (result && m_VatSyntaxCheck.ErrorMessageCell == null && addressIdent != null && addressIdent is IStorage &&
                IsStorageValid((IStorage)addressIdent))
            {
                debugDataAddress = m_DebugDevice.CreateDataAddress((IOperand)addressIdent);
            }
            else
            {
                result = false;
                // When only IsStorageValid rejected the operand, no error cell exists, so the
                // caller gets false with a null error.
                error = m_VatSyntaxCheck.ErrorMessageCell;
                m_VatSyntaxCheck.ClearErrorMessages();
            }

            // This runs after CreateDataAddress has used the ident, on success and failure alike.
            if (addressIdent != null && (addressIdent.Locations == null || !addressIdent.Locations.Any() ))
            {
                addressIdent.DeleteReference();
                addressIdent = null;
            }

            return result;
        }

        /// <summary>
        /// Parses an input string representing a value for a variable to its internal representation.
        /// </summary>
        /// <param name="modifyValue">The string which should be parsed.</param>
        /// <param name="debugValue">The resulting debug value.</param>
        /// <param name="error">If an error occured this value is set by IVatCompiler.</param>
        /// <returns>Returns true when the parsing operation is successful.</returns>
        public bool ParseValue(string modifyValue, out IDebugValue debugValue, out IMessageCell error)
        {
            if (modifyValue == null)
                throw new ArgumentNullException("modifyValue");

            return ParseValue(modifyValue, Format.Automatic,
                              TypeClass.Undefined, out debugValue, out error);
        }

        /// <summary>
        /// Parses an input string representing a value for a variable to its internal representation.
        /// </summary>
        /// <param name="modifyValue">The string which should be parsed.</param>
        /// <param name="format">Enum that represents the format of the value.</param>
        /// <param name="operandType">The type class of the operand.</param>
        /// <param name="debugValue">The resulting debug value.</param>
        /// <param name="error">If an error occured this value is set by IVatCompiler.</param>
        /// <returns>Returns true when the parsing operation is successful.</returns>
        public bool ParseValue(string modifyValue,
                               Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format format,
                               TypeClass operandType,
                               out IDebugValue debugValue,
                               out IMessageCell error)
        {
            if (modifyValue == null)
                throw new ArgumentNullException("modifyValue");

            debugValue = null;
            error = null;
            bool result = m_VatSyntaxCheck.ParseValue( modifyValue, format, operandType, out IConstant constValue,
                                                        null );

            if (result && constValue != null)
            {
                // Unlike the IConstant overload, the constant is neither deposited nor checked for
                // a valid ident state.
                debugValue = m_DebugDevice.CreateDebugValue( constValue );
            }

            if (m_VatSyntaxCheck.ErrorMessageCell != null)
            {
                error = m_VatSyntaxCheck.ErrorMessageCell;
                m_VatSyntaxCheck.ClearErrorMessages();
            }

            // A new generated now unregistered constant value should have no xrefs, so
            // delete it to not flood the memory
            if ((constValue != null) && (constValue.Locations == null || !constValue.Locations.Any()))
            {
                // CreateDebugValue has already consumed the constant before it is deleted here.
                constValue.DeleteReference();
                constValue = null;
            }
            return result;
        }

        /// <summary>
        /// Releases an ident which has been generated with ParseAddress or ParseValue.
        /// </summary>
        /// <param name="ident">Ident that has been parsed.</param>
        public void ReleaseIdent(IIdent ident)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");

            // Idents from ParseValue with an IConstant result were deposited in this depository,
            // so they are released from the same one.
            m_DebugDevice.IdentDepository.ReleaseIdent( ident );
        }

        /// <summary>
        /// Adds the format prefix 'B#', 'W#', 'DW#', 'L#', 'K#', 'C#' if this is needed.
        /// </summary>
        /// <param name="input">Text where a format has to be supplemented.</param>
        /// <param name="format">Data format.</param>
        /// <param name="opType">Operand type class.</param>
        /// <returns>Returns the input text with the supplemented format.</returns>
        string IVatInputString.SetFormatPrefix(string input, Format format, TypeClass opType)
        {
            // These forwarding members require the syntax check to implement IVatInputString.
            // After Dispose the field is null, and a call throws.
            return ((IVatInputString)m_VatSyntaxCheck).SetFormatPrefix( input, format, opType );
        }

        /// <summary>
        /// Checks if the operand represents an absolut value.
        /// </summary>
        /// <param name="input">Symbolic name or absolute (numeric) operand.</param>
        /// <returns>Returns true when the operand is absolut (e.g. 0.0).</returns>
        bool IVatInputString.RepresentsAbsoluteOperand(string input)
        {
            return ((IVatInputString)m_VatSyntaxCheck).RepresentsAbsoluteOperand(input);
        }

        /// <summary>
        /// Checks if string is a floating point number in BRIVOBEX syntax.
        /// </summary>
        /// <param name="input">Literal value as string.</param>
        /// <returns>Returns trie when is a floatingpoint number..</returns>
        bool IVatInputString.IsAFloatingPointNumber(string input)
        {
            return ((IVatInputString)m_VatSyntaxCheck).IsAFloatingPointNumber(input);
        }

        /// <summary>
        /// Sets whether IdentectToken (#sym) shall be evaluated.
        /// </summary>
        /// <param name="isDebuggingTool">Falls Debuggen-Tool, dann geht die Auswertung #sym.</param>
        void IVatInputString.SetIsDebuggingTool(bool isDebuggingTool)
        {
            ((IVatInputString)m_VatSyntaxCheck).SetIsDebuggingTool(isDebuggingTool);
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposes the object - releases all memory and resources.
        /// </summary>
        [SuppressMessage("IDisposablePattern.CS", "Sim1412")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Checks, if an operand might be handled by the debug service.
        private static bool IsStorageValid(IStorage operand)
        {
            // The checks run in order: range, bit-offset bounds, symbolic-only global access,
            // type, indirect or external DB access, and pointer access. The type is read only
            // after the earlier rejections.
            if (operand == null)
                return false;

            // check operand region type
            OperandRange region = GetOperandRange(operand);
            // An operand that is neither ISimpleAccess nor IGlobalAccess maps to Unknown and is
            // rejected here.
            if (!IsOperandRangeSupported(region))
                return false;


            // Out of range members (BITOFFSET_BOOL_UOT_OF_RANGE) cannot be handles for debugging
            if ((operand.IdentState & IdentStates.BitOffsetBoolOuttOfRange) > 0 ||
                (operand.IdentState & IdentStates.BitOffsetBoolFBArgOuttOfRange) > 0 ||
                (operand.IdentState & IdentStates.BitOffsetBoolOuttOfDataRange) > 0 ||
                (operand.IdentState & IdentStates.BitOffsetBoolOuttOfBufferRange) > 0 ||
                (operand.IdentState & IdentStates.BitOffsetBTFBoundariesOutOfBufferRange) > 0 ||
                (operand.IdentState & IdentStates.BitOffsetBoolOuttOfMemberBounds) > 0)
            {
                return false;
            }

            // Symbolische Zugriffe sind bei CFC und CM-Projekten nicht moeglich
            if (((operand.IdentState & IdentStates.SymbolicAccess) > 0) && (operand is IGlobalAccess) && ((ISimaticStorage)operand).IsSymbolicOnly)
                return false;

            // Check type
            TypeClass type = operand.Type.TypeClass;
            // Hardware type classes are mapped to their base type before the whitelist check.
            if (!IsOperandTypeSupported(type))
                return false;

            // Certain error states are not permissible for debugging
            if (((operand.IdentState & IdentStates.IndirectAccess) > 0) ||
                ((operand.IdentState & IdentStates.ExternalDbAccess) > 0))
                return false;

            // Indirect accesses (like via ANY pointer) are not supported
            if ((operand.IdentState & IdentStates.PointerXX) > 0)
                return false;

            return true;
        }

        /// <summary>
        /// ISimpleAccess is tested first, so an operand implementing both interfaces reports its
        /// own Range. A null operand or any other kind yields Unknown.
        /// </summary>
        internal static OperandRange GetOperandRange(IStorage operand)
        {
            OperandRange result = OperandRange.Unknown;
            if (operand != null)
            {
                if (operand is ISimpleAccess)
                    result = ((ISimpleAccess)operand).Range;
                else if (operand is IGlobalAccess)
                    result = OperandRange.Database;
            }

            return result;
        }

        /// <summary>
        /// This is a whitelist, so any other range, including Unknown, returns false.
        /// </summary>
        internal static bool IsOperandRangeSupported(OperandRange range)
        {
            bool bResult = false;
            switch (range)
            {
                case OperandRange.Flags:
                case OperandRange.DiState: // Input
                case OperandRange.DOState: // Output
                case OperandRange.DiAddress: // Peripheral Input
                case OperandRange.DOAddress: // Peripheral Output
                case OperandRange.Database:
                case OperandRange.InstanceDB:
                case OperandRange.InternalTTerminal:
                    bResult = true;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// A type whose mapped base type is not listed returns false.
        /// </summary>
        internal static bool IsOperandTypeSupported(TypeClass type)
        {
            bool bResult = false;
            switch (HWOperandTypeMapping.HWTypeToBaseType( type ))
            {
                case TypeClass.Bool: // Bit
                case TypeClass.Byte: // Byte
                case TypeClass.Char: // Char
                case TypeClass.Counter: // Counter
                case TypeClass.Date: // Date
                case TypeClass.DInt: // DInt
                case TypeClass.DTime: // DTime
                case TypeClass.DWord: // DWord
                case TypeClass.Int: // Int
                case TypeClass.Real: // Real
                case TypeClass.LReal: // LReal
                case TypeClass.LInt: // LInt
                case TypeClass.ULInt: // ULInt
                case TypeClass.REF: // Ref
                case TypeClass.SInt: // SInt
                case TypeClass.String: // String
                case TypeClass.Time: // Time
                case TypeClass.TOD: // TOD
                case TypeClass.UDInt: // UDInt
                case TypeClass.UInt: // Uint
                case TypeClass.UserType: // UserType
                case TypeClass.USInt: // USInt
                case TypeClass.UDTRef: // UDT_Ref
                case TypeClass.Variant: // Variant
                case TypeClass.Word: // Word
                case TypeClass.WChar: // WChar
                case TypeClass.WString: // WString
                case TypeClass.TIME_OF_DAY: // TimeOfDay
                case TypeClass.DATE_AND_TIME: // DateAndTime
                case TypeClass.Timer: // Timer
                case TypeClass.AnyPointer: // AnyPointer
                case TypeClass.STimer: // STimer
                case TypeClass.DBAnyPointer: // DB Any
                case TypeClass.Pointer: // Pointer
                case TypeClass.BlockFb: // BlockFB
                case TypeClass.BlockFc: // BlockFC
                case TypeClass.BlockDb: // BlockDB
                case TypeClass.BlockOb: // BlockOB
                case TypeClass.BlockUdt: // BlockUDT
                case TypeClass.DWord32:
                case TypeClass.Word32:
                case TypeClass.DInt32:
                case TypeClass.UDInt32:
                    bResult = true;
                    break;
            }

            return bResult;
        }
        /// <summary>
        /// Repeated calls do nothing. The device, the ident manager registration and the syntax
        /// check are all owned and released here. The cookie field is readonly, so it is disposed
        /// but not cleared.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    // The device came from debugService.GetDevice in the constructor, and
                    // disposing it here ends its use by this instance.
                    m_DebugDevice.Dispose();
                    m_DebugDevice = null;

                    m_IdentManagerCockie.Dispose();

                    m_VatSyntaxCheck.Dispose();
                    m_VatSyntaxCheck = null;

                    m_ControllerTarget = null;

                }

                // The flag is set even when disposing is false.
                m_Disposed = true;
            }
        }

        #endregion
        #endregion
    }
}
