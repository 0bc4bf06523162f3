using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Methods.DOLExternal;
using Siemens.Welrator.Lang.Methods.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.Platform;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FL.Internal;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Instructions.Internal.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Provides compiler IIdents for temporary storage or virtual Natives.
    /// </summary>
    public class CompilerTempIdentProvider : ICompilerTempIdentProvider
    {
        #region Members
        /// <summary>
        /// List of identifiers used by a single network for which idents need to be freed.
        /// </summary>
        /// <seealso cref="FreeUsedNatives"/>
        private readonly IFLDList<IIdent> m_CompilerTemps = TypedVector<IIdent>.Create();

        /// <summary>
        /// List of identifiers used by a single network for which idents need to be freed.
        /// </summary>
        /// <seealso cref="FreeUsedLoopNatives"/>
        private readonly IFLDList<IIdent> m_LoopTemps = TypedVector<IIdent>.Create();

        /// <summary>
        /// IdentManager of related FC/FB 
        /// </summary>
        private readonly IIdentManager m_IdentManager;

        /// <summary>
        /// IdentManager Scope to use virtual Natives
        /// </summary>
        private OperandScope m_Scope;

        /// <summary>
        /// Interface that provides different compiler utilities using the OM.
        /// </summary>
        private IParserUtilities m_ParserUtilities;

        private bool m_useVirtualNatives = true;

        private IInternalFeatureSet m_ifs = null;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="identManager"></param>
        public CompilerTempIdentProvider(IIdentManager identManager)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            m_IdentManager = identManager;

            // The provider needs the context object of the block, so it fails early if there is
            // none.
            if (m_IdentManager.ExternalContext.ContextObject == null)
            {
                throw new CompilerTempIdentProviderException("Block is null");
            }
        }


        /// <summary>
        /// GetParserUtilities.
        /// </summary>
        /// <returns>Returns parser utilities</returns>
        private IParserUtilities ParserUtilities
        {
            get
            {
                // Resolved lazily on first use and then cached for the lifetime of the provider.
                return m_ParserUtilities ?? (m_ParserUtilities = WorkingContextExtensionFacade.Instance.GetCommonService<IParserUtilities>(m_IdentManager.WorkingContext));
            }
        }

        #endregion

        #region ICompilerTempIdentProvider Members
        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        public IInternalFeatureSet InternalFeatureSet
        {
            get
            {
                // The feature set is fetched once from the PLC of the block and then cached.
                if (m_ifs == null)
                {
                    m_ifs = m_IdentManager.ExternalContext.ContextBL.PLC.GetFeatureSet<IInternalFeatureSet>();
                }
                return m_ifs;
            }
        }

        public bool UseVirtualNatives
        {
            get { return m_useVirtualNatives; }
            set
            {
                m_useVirtualNatives = value;
                // The scope picks how GetNativeIdent allocates. Local maps to virtual resources,
                // and anything else maps to real l-stack natives.
                if (value)
                {
                    //set scope to use virtual local stack storage 
                    m_Scope = OperandScope.Local;
                }
                else
                {
                    //set scope to use real local stack storage 
                    m_Scope = OperandScope.RealLStack;
                }
            }
        }
        #region Constant Creation

        /// <summary>
        /// Creates a temporary constant.
        /// The constant is of type ANY that is a NULL ANY
        /// </summary>
        /// <returns>IConstant which represents a NULL anyValue</returns>
        public IConstant CreateTempConstantNullAny()
        {
            IInitInfo anyInitInfo = m_IdentManager.CreateInitInfo();
            anyInitInfo.DataType = TypeClass.S7Any;
            S7Any s7Any;
            // A null ANY carries the pointer value 0x80000000 with DB number 0, and every other
            // field is zero.
            s7Any.pointer_val = new S7Pointer { Ptr = 0x80000000, DbNumber = 0 };
            s7Any.syntax_id = 0;
            s7Any.datatyp = 0;
            s7Any.count = 0;
            anyInitInfo.AnyVal = s7Any;

            return CreateTempConstant(anyInitInfo, String.Empty, false);
        }

        /// <summary>
        /// Creates a temporary constant.
        /// The constant is of type Pointer that is a NULL Pointer
        /// </summary>
        /// <returns>IConstant which represents a NULL pointer</returns>
        public IConstant CreateTempConstantNullPointer()
        {
            IInitInfo anyInitInfo = m_IdentManager.CreateInitInfo();
            anyInitInfo.DataType = TypeClass.Pointer;
            S7Pointer s7Pointer;
            // A null POINTER has both its pointer and its DB number set to zero.
            s7Pointer.Ptr = 0;
            s7Pointer.DbNumber = 0;
            anyInitInfo.PointerVal = s7Pointer;

            return CreateTempConstant(anyInitInfo, String.Empty, false);
        }

        /// <summary>
        /// Creates a temporary constant from a ULONG constant value.
        /// </summary>
        /// <param name="constantValue">The value as string.</param>
        /// <param name="constantType">The constant type. It must be elementary and of size 64, 32 but not a floating point type.</param>
        /// <param name="isTypeSpecified">Signals that the constant string was declared using an explicit type reference.</param>
        /// <returns>IConstant representing a temporary constant.</returns>
        public IConstant CreateTempConstant(ulong constantValue, TypeClass constantType, bool isTypeSpecified = false)
        {
            // The check runs on the base type, so hardware type aliases of the listed types are
            // accepted. The stored DataType keeps the type exactly as the caller passed it.
            TypeClass baseConstantType = constantType.HWTypeToBaseType();
            if (baseConstantType != TypeClass.Bool &&
                baseConstantType != TypeClass.Byte &&
                baseConstantType != TypeClass.Word &&
                baseConstantType != TypeClass.DWord &&
                baseConstantType != TypeClass.LWord &&
                baseConstantType != TypeClass.SInt &&
                baseConstantType != TypeClass.Int &&
                baseConstantType != TypeClass.DInt &&
                baseConstantType != TypeClass.LInt &&
                baseConstantType != TypeClass.USInt &&
                baseConstantType != TypeClass.UInt &&
                baseConstantType != TypeClass.UDInt &&
                baseConstantType != TypeClass.ULInt &&
                baseConstantType != TypeClass.Date &&
                baseConstantType != TypeClass.TimeOfDay &&
                baseConstantType != TypeClass.Time &&
                baseConstantType != TypeClass.S5Time &&
                baseConstantType != TypeClass.DBAny &&
                baseConstantType != TypeClass.LTime &&
                baseConstantType != TypeClass.LTimeOfDay &&
                baseConstantType != TypeClass.DateAndLTime)
            {
                //Error
                throw new CompilerTempIdentProviderException("Constant type \"" + constantType.ToString() + "\" is not allowed here");
            }

            IInitInfo constantInitInfo = m_IdentManager.CreateInitInfo();
            // Every allowed type is carried in the 64-bit value field. Narrower types rely on the
            // ident factory to interpret only their own width.
            constantInitInfo.Value64 = constantValue;
            constantInitInfo.DataType = constantType;

            return this.CreateTempConstant(constantInitInfo, String.Empty, isTypeSpecified);
        }

        /// <inheritdoc/>
        public IConstant CreateTempConstant(UInt64 constantValue, TypeClass constantType)
        {
            return this.CreateTempConstant(constantValue, constantType, false);
        }

        /// <summary>
        /// Creates a temporary constant from a string constant value.
        /// </summary>
        /// <param name="constantValueStr">The value as string.</param>
        /// <param name="constantType">The constant type.</param>
        /// <param name="isTypeSpecified">Signals that the constant string was declared using an explicit type reference.</param>
        /// <returns>IConstant representing a temporary constant.</returns>
        public IConstant CreateTempConstant(string constantValueStr, TypeClass constantType, bool isTypeSpecified = false)
        {
            Object tempObj;
            byte[] stringData;
            Boolean validDate = true;
            bool encodingFailed = false;
            bool hasInvalidChar = false;
            bool isValidString;
            // Only string-like and date-time types can be parsed from text. Numeric literals must
            // use the ulong or double overloads, and anything else throws.
            switch (constantType)
            {
                case TypeClass.String:
                case TypeClass.Char:
                case TypeClass.WChar:
                case TypeClass.WString:
                    // WSTRING is parsed as wide characters. STRING, CHAR and WCHAR all go through
                    // the narrow string parser.
                    if (constantType == TypeClass.WString)
                    {
                        stringData = ParserUtilities.ParseWString(constantValueStr, out isValidString, out encodingFailed, out _, out hasInvalidChar);
                    }
                    else
                    {
                        stringData = ParserUtilities.ParseString(constantValueStr, out isValidString, out encodingFailed, out _, out hasInvalidChar);
                    }

                    {
                        // set the necessary InitInfo properties
                        IInitInfo constantInitInfo = m_IdentManager.CreateInitInfo();
                        constantInitInfo.DataType = constantType;
                        constantInitInfo.StringVal = stringData;
                        // Encoding and invalid-character flags are passed on rather than rejected
                        // here, so the constant factory decides how to report them. isValidString
                        // is not checked at all.
                        constantInitInfo.StrEncodingFailed = encodingFailed;
                        constantInitInfo.HasInvalidChar = hasInvalidChar;

                        return CreateTempConstant(constantInitInfo, String.Empty, isTypeSpecified);
                    }
                case TypeClass.DateAndTime:
                    // The parse result and the date validity flag are not checked here. The parsed
                    // object is handed to the object overload, which casts it to S7DateTime.
                    tempObj = ParserUtilities.ParseDateAndTime(constantValueStr, out isValidString, out validDate);
                    return CreateTempConstant(tempObj, constantType, isTypeSpecified);
                case TypeClass.DateLTime:
                case TypeClass.DateAndLTime:
                    // DateLTime and DateAndLTime share one parser, and the object overload casts
                    // the result to S7DateLTime.
                    tempObj = ParserUtilities.ParseDateAndLTime(constantValueStr, out isValidString, out validDate);
                    return CreateTempConstant(tempObj, constantType, isTypeSpecified);
                default:
                    throw new CompilerTempIdentProviderException("Constant type \"" + constantType.ToString() + "\" is not allowed here");
            }
        }

        /// <summary>
        /// Creates a temporary constant from generic object constant value.
        /// </summary>
        /// <param name="constantValue">The object.</param>
        /// <param name="constantType">The constant type. It must be a string, DATE_AND_TIME or DATE_AND_LTIME.</param>
        /// <param name="isTypeSpecified">Signals that the constant string was declared using an explicit type reference.</param>
        /// <returns>IConstant representing a temporary constant.</returns>
        public IConstant CreateTempConstant(object constantValue, TypeClass constantType, bool isTypeSpecified = false)
        {            
            IInitInfo constantInitInfo = m_IdentManager.CreateInitInfo();
            constantInitInfo.DataType = constantType;
            // constantValue must match the type exactly: byte[] for string types, S7DateTime or
            // S7DateLTime for the date types. A mismatch throws InvalidCastException.
            switch (constantType)
            {
                case TypeClass.Char:
                case TypeClass.String:
                case TypeClass.WChar:
                case TypeClass.WString:
                    //String data
                    constantInitInfo.StringVal = (byte[])constantValue;
                    break;
                case TypeClass.DateAndTime:
                    constantInitInfo.DateAndTimeVal = (S7DateTime)constantValue;
                    break;
                case TypeClass.DateLTime:
                case TypeClass.DateAndLTime:
                    constantInitInfo.DateAndLTimeVal = (S7DateLTime)constantValue;
                    break;
                default:
                    throw new CompilerTempIdentProviderException("Constant type \"" + constantType.ToString() + "\" is not allowed here");
            }

            return CreateTempConstant(constantInitInfo, String.Empty, isTypeSpecified);
        }

        /// <summary>
        /// Creates a temporary constant from a floating point constant value.
        /// </summary>
        /// <param name="constantValue">The value.</param>
        /// <param name="constantType">The constant type. It must be Real or LReal.</param>
        /// <param name="isTypeSpecified">Signals that the constant string was declared using an explicit type reference.</param>
        /// <returns>IConstant representing a temporary constant.</returns>
        public IConstant CreateTempConstant(double constantValue, TypeClass constantType, bool isTypeSpecified = false)
        {
            // Only Real and LReal are accepted. Both are stored as a double in LRealVal.
            if (constantType != TypeClass.Real
                && constantType != TypeClass.LReal)
            {
                //Error
                throw new CompilerTempIdentProviderException("Constant type \"" + constantType.ToString() + "\" is not allowed here");
            }

            IInitInfo constantInitInfo = m_IdentManager.CreateInitInfo();
            constantInitInfo.DataType = constantType;
            constantInitInfo.LRealVal = constantValue;
            return CreateTempConstant(constantInitInfo, String.Empty, isTypeSpecified);
        }

        /// <summary>
        /// Creates a temporary constant using the IdentManager.
        /// The constantInitInfo struct must be set after calling
        /// IIdentManager.CreateInitInfo.
        /// </summary>
        /// <param name="initInfo">InitInfo object which describes the constant.</param>
        /// <returns>IConstant which represents a temporary constant.</returns>
        public IConstant CreateTempConstant(IInitInfo initInfo)
        {
            // This overload never reports errors. A null or invalid constant is returned as is,
            // unlike the three-argument overload.
            return m_IdentManager.IdentFactory.CreateConstant(null, String.Empty, initInfo, FormatFlags.None);
        }

        /// <summary>
        /// Creates a temporary constant.
        /// The constantInitInfo struct must be set after calling
        /// IIdentManager.CreateInitInfo.
        /// </summary>
        /// <param name="constantInitInfo">An IInitInfo object (created with IIdentManager.CreateInitInfo)</param>
        /// <param name="constantDisplayString">The displayName of the constant, which will be displayed in error messages.</param>
        /// <param name="isTypeSpecified">Signals that the constant string was declared using an explicit type reference.</param>
        /// <returns>A constant Ident.</returns>
        public IConstant CreateTempConstant(IInitInfo constantInitInfo, string constantDisplayString, bool isTypeSpecified)
        {
            if (constantInitInfo == null)
            {
                throw new ArgumentNullException("constantInitInfo");
            }

            // ShowTypeReference makes the constant display with its explicit type prefix when the
            // source text named the type.
            FormatFlags formatFlags = isTypeSpecified ? FormatFlags.ShowTypeReference : FormatFlags.None;
            IConstant tmpConstIdent = m_IdentManager.IdentFactory.CreateConstant(null, constantDisplayString, constantInitInfo, formatFlags);

            // Both a null result and an invalid constant become a
            // CompilerTempIdentProviderException, and the message includes the type and value.
            if (tmpConstIdent == null || !tmpConstIdent.IsValid())
            {
                throw new CompilerTempIdentProviderException("IdentManager could not create a \""
                                                             + constantInitInfo.DataType.ToString()
                                                             + "\" temporary constant for: " + constantInitInfo.ValueString);
            }
            else
            {
                return tmpConstIdent;
            }
        }
        #endregion

        #region Label Creation

        /// <summary>
        /// Creates a label that is not attached to a network instruction.
        /// This label is for internal temporary purposes only. It can not be used within jump instructions.
        /// </summary>
        /// <returns>ILabel  object containing a Native identifier.</returns>
        public ILabel CreateTempLabel()
        {
            // Labels from here are not tracked for freeing.
            return (ILabel)m_IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, 0);
        }

        #endregion Label Creation

        #region Native Creation

        /// <summary>
        /// Returns a virtual resource as compiler temp native ident.
        /// The Ident will be freed after a networkiteration (network compile step).
        /// </summary>
        /// <param name="ot">Operand Type</param>
        /// <returns>Returns Native Ident</returns>
        public INativeIdent GetNativeIdent(TypeClass ot)
        {
            if (m_IdentManager == null)
            {
                throw new CompilerTempIdentProviderException("m_IdentManager is undefined!");
            }
            // Try to map the operandtype as native, if not possible then throw.
            if (ot.MapOperandTypeToLocation() != Location.UNDEFINED)
            {
                INativeIdent nativeIdent;
                try
                {
                    // In the Local scope a virtual resource is created. Any other scope, such as
                    // RealLStack, asks for a native in that scope.
                    if (m_Scope == OperandScope.Local)
                    {
                        //ensure that local stack is used
                        nativeIdent = m_IdentManager.IdentFactory.CreateVirtualResource(ot);
                    }
                    else
                    {
                        //use custom scope (real local stack is specified in networkcompiler) 
                        nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(ot, m_Scope);
                    }
                    // A null result is treated like a factory failure, so callers see a single
                    // exception type.
                    if (nativeIdent == null)
                    {
                        throw new CompilerTempIdentProviderException("Unable to create Native Ident with the given type " + ot);
                    }
                }
                catch (IdentManagerException ex)
                {
                    throw new CompilerTempIdentProviderException("Unable to create Native Ident with the given type " + ot, ex);
                }

                // Every native handed out here is queued for freeing, and its lifetime ends at the
                // last statement passed to FreeUsedNatives.
                AddIdentToBeFreed(nativeIdent);

                return nativeIdent;
            }

            // Reached when the type cannot be mapped to a native location.
            throw new CompilerTempIdentProviderException("Unable to create Native Ident with the given type: ");
        }

        /// <summary>
        /// This method creates temporary local or virtual variable for the specified type.
        /// </summary>
        /// <param name="softwareType">Type of the softwaretype.</param>
        /// <param name="bitSize">The size of the temporary variable</param>
        /// <param name="lStackStorageType">Specifies whether inLocal or inOut stack located.</param>
        /// <param name="createRealLStackIdent">Specifies whether to create real or virtual stack native.</param>
        /// <returns>IIdent to the temporary variable.</returns>
        public IIdent GetTempLocal(ISplSwType softwareType, uint bitSize, LocalStackStorageType lStackStorageType, bool createRealLStackIdent)
        {
            var tempType = softwareType.TypeClass;

            if (tempType == TypeClass.UNDEFINED ||
                tempType == TypeClass.None)
            {
                throw new CompilerTempIdentProviderException("Cannot create temporary/virtual ident of type \"" + tempType.ToString() + "\"! ");
            }

            // bitSize is unsigned, so this only rejects zero.
            if (bitSize <= 0)
            {
                throw new CompilerTempIdentProviderException("Cannot create temporary/virtual ident of size 0! ");
            }

            IIdent identifier = null;

            // The real l-stack path honours bitSize. The virtual path ignores bitSize and sizes
            // the variable from the type, applying the default member and short-string settings.
            if (createRealLStackIdent)
            {
                //create real l-stack Ident
                identifier = m_IdentManager.IdentFactory.CreateLStackAccess(softwareType, bitSize, 0, lStackStorageType);
            }
            else
            {
                //create l-stack item
                identifier = GetTempLocal(softwareType, lStackStorageType, null, false);
            }

            if (identifier == null || !identifier.IsValid())
            {
                throw new CompilerTempIdentProviderException("Cannot create temporary/virtual ident of type \"" + tempType.ToString() + "\"! ");
            }

            return identifier;
        }

        /// <summary>
        /// This method creates temporary local or virtual variable for the specified type.
        /// </summary>
        /// <param name="softwareType">Type of the softwaretype.</param>
        /// <param name="lStackStorageType">Specifies whether inLocal or inOut stack located.</param>
        /// <param name="member">block member</param>
        /// <param name="canUseShortString">Specifies that the string is used, not a wstring</param>
        /// <returns>IIdent to the temporary variable.</returns>
        public IIdent GetTempLocal(ISplSwType softwareType, LocalStackStorageType lStackStorageType = LocalStackStorageType.InLocalStack, IMember member = null, bool canUseShortString = false)
        {
            var tempType = softwareType.TypeClass;

            if (tempType == TypeClass.UNDEFINED ||
                tempType == TypeClass.None)
            {
                throw new CompilerTempIdentProviderException("Cannot create temporary/virtual ident of type \"" + tempType.ToString() + "\"! ");
            }

            // Types whose native range is not MCR are served directly as natives. GetNativeIdent
            // already queues them for freeing, so this early return does not call
            // AddIdentToBeFreed a second time.
            if (softwareType.TypeClass.NativeRangeForTypeFC() != Location.MCR)
            {
                // Native location based on type
                return GetNativeIdent(tempType);
            }

            IIdent identifier = null;

            // Variant always gets a native on the real local stack, whatever UseVirtualNatives
            // says.
            if (TypeClass.Variant == softwareType.TypeClass)
            {
                // Native on the real local stack for Variant types
                identifier = m_IdentManager.IdentFactory.CreateNativeIdent(Location.MCR, OperandScope.RealLStack);
            }
            else if (UseVirtualNatives)
            {
                // WSTRING temporaries use a fixed capacity: 1 character when a short string is
                // allowed, otherwise 1022. GetTempWStringIdent queues the ident for freeing
                // itself, which is why this returns early instead of reaching AddIdentToBeFreed
                // below.
                if (softwareType.TypeClass == TypeClass.WString)
                {
                    const uint max = 1022u;
                    const uint min = 1u;

                    var length = canUseShortString ? min : max;
                    identifier = GetTempWStringIdent(length, LocalStackStorageType.InLocalStack);
                    return identifier;
                }

                // A STRING gets a dedicated one-character buffer only when a short string is
                // allowed. Otherwise it falls through to a normal virtual resource. The early
                // return avoids queueing the ident twice.
                if (softwareType.TypeClass == TypeClass.String && canUseShortString)
                {
                    var elementNumber = 1u;
                    identifier = GetTempStringIdent(elementNumber, LocalStackStorageType.InLocalStack );
                    return identifier;
                }

                identifier = m_IdentManager.IdentFactory.CreateVirtualResource(softwareType, lStackStorageType, member);
                
            }
            else
            {
                // With real local-stack storage the size comes from the type class alone, so there
                // is no short-string variant. WSTRING always gets the full 1022 characters.
                var bitSize = softwareType.TypeClass.TypeToBitsize();
                if (softwareType.TypeClass == TypeClass.WString)
                {
                     const uint max = 1022u;
                    identifier = GetTempWStringIdent(max, LocalStackStorageType.InLocalStack);
                    return identifier;
                }

                identifier = m_IdentManager.IdentFactory.CreateLStackAccess(softwareType, bitSize, 0, lStackStorageType);
            }

            AddIdentToBeFreed(identifier);

            return identifier;
        }

        /// <summary>
        /// This method creates temporary local or virtual variable for the specified type.
        /// </summary>
        /// <param name="paramArea">type of parameter area</param>
        /// <param name="softwareType">type of software</param>
        /// <param name="bitSize">bit size of current parameter</param>
        /// <returns>IIdent to the temporary variable.</returns>
        protected IIdent GetTempLocal(ParameterArea paramArea,
                                              ISplSwType softwareType,
                                              int bitSize)
        {
            // A negative size is rejected before the cast to uint, where it would otherwise wrap
            // to a huge size.
            if (bitSize < 0)
            {
                throw new PlusExpandException("Bitsize can not be negative.");
            }

            LocalStackStorageType lStackStorageType = paramArea.ToLocalStackStorage();
            // This l-stack access is not queued for freeing, so the caller owns its lifetime.
            IIdent identifier = m_IdentManager.IdentFactory.CreateLStackAccess(softwareType, (uint)bitSize, 0, lStackStorageType);
            return identifier;
        }

        /// <summary>
        /// This method creates temporary variable for the specified String type.
        /// </summary>
        /// <param name="elementNumber">Gets the element number.</param>
        /// <param name="lStackStorageType">Specifies whether inLocal or inOut stack located.</param>
        /// <param name="navigatorItem">The navigator item for debug navigation. (optional)</param>
        /// <returns>IIdent to the temporary variable.</returns>
        public IIdent GetTempStringIdent(uint elementNumber, LocalStackStorageType lStackStorageType = LocalStackStorageType.InLocalStack, IMember navigatorItem = null)
        {
            const uint elementSize = 8u;
            var operandType = TypeClass.String;
            return GetVariableSizeTempString(elementNumber, elementSize, operandType, lStackStorageType, navigatorItem);
        }

        /// <summary>
        /// This method creates temporary variable for the specified WString type.
        /// </summary>
        /// <param name="elementNumber">Gets the element number.</param>
        /// <param name="lStackStorageType">Specifies whether inLocal or inOut stack located.</param>
        /// <param name="navigatorItem">The navigator item for debug navigation. (optional)</param>
        /// <returns>IIdent to the temporary variable.</returns>
        public IIdent GetTempWStringIdent(uint elementNumber, LocalStackStorageType lStackStorageType = LocalStackStorageType.InLocalStack, IMember navigatorItem = null)
        {
            const uint elementSize = 16u;      
            var operandType = TypeClass.WString;

            return GetVariableSizeTempString(elementNumber, elementSize, operandType, lStackStorageType, navigatorItem);
        }

        #endregion

        #region Reference Creation

        /// <inheritdoc/>
        public IReference GetTempReferenceForMember(int uid, IMember member, IWelratorStorageInternal parent)
        {
            // The member path is the parent's structure path with the member name appended. The
            // ident uses the parent's scope.
            var paths = new List<PathElement>(parent.GetStructurePath())
            {
                new PathElement(member.Name)
            };
            var ident = m_IdentManager.IdentFactory.CreateIdent(null, paths.ToArray(),  parent.Scope, 0);
            IReference compilerReference = new InstructionCompilerReference(uid, ident);
            return compilerReference;
        }

        private IIdent GetVariableSizeTempString(uint elementNumber, uint elementSize, TypeClass operandType, LocalStackStorageType lStackStorageType = LocalStackStorageType.InLocalStack, IMember member = null)
        {
            IIdent ident;
            switch(operandType)
            {
                case TypeClass.String:
                case TypeClass.WString:
                    break;
                default:
                    throw new CompilerTempIdentProviderException("String/Wstring type expected!");
            }
            // The buffer holds two header elements plus the payload, each elementSize bits wide. A
            // STRING of 1 character gives (1 + 2) * 8 = 24 bits; a WSTRING of 1022 characters
            // gives (1022 + 2) * 16 = 16384 bits. elementNumber near uint.MaxValue makes this
            // unchecked uint product wrap to a small size.
            uint bitSize = (elementNumber + 2) * elementSize;

            var identSoftwareType = operandType.ToStringOperandSoftwareType(bitSize, InternalFeatureSet.GetTargetLanguageLevel(), false, false, lStackStorageType);

            if (this.UseVirtualNatives)
            {
                // always create virtual resource, never create normal native.
                ident = m_IdentManager.IdentFactory.CreateVirtualResource(identSoftwareType, bitSize,lStackStorageType, member);
            }
            else
            {
                ident = m_IdentManager.IdentFactory.CreateLStackAccess(identSoftwareType, bitSize, 0, lStackStorageType);
            }

            // Both branches queue the buffer, so every string temporary ends its lifetime with the
            // network.
            AddIdentToBeFreed(ident);
            return ident;
        }

        /// <summary>
        /// This method creates temporary ident for the specified type.
        /// </summary>
        /// <param name="optype"></param>
        /// <returns></returns>
        public IIdent GetTempIdent(TypeClass optype)
        {
            ISplSwType identSoftwareType = optype.ToOperandSoftwareType(false);
            return GetTempLocal(identSoftwareType);
        }

        /// <summary>
        /// This method creates temporary reference for the specified optype.
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="optype"></param>
        /// <returns></returns>
        public IReference GetTempRef(int uid, TypeClass optype)
        {
            ISplSwType identSoftwareType = optype.ToOperandSoftwareType(false);
            return GetTempRef(uid, identSoftwareType);
        }

        /// <summary>
        /// This method creates temporary reference for the referenced ident.
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="ident"></param>
        /// <returns></returns>
        public IReference GetTempReferenceIdentForIdent(int uid, IIdent ident)
        {
            // The factory must implement ITmpIdentFactoryInternal, otherwise this cast throws
            // InvalidCastException.
            IReferenceOperand referencedOperand = ((ITmpIdentFactoryInternal)m_IdentManager.IdentFactory).CreateReferenceOperand(ident);
            IReference compilerRef = new InstructionCompilerReference(uid, referencedOperand);
            return compilerRef;
        }

        /// <summary>
        /// This method creates temporary native ident for the specified optype.
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="softwareType"></param>
        /// <param name="canUseShortString"></param>
        /// <returns>Reference encapsulating temporary variable, wrapped in a IReferenceBL</returns>
        public IReference GetTempRef(int uid, ISplSwType softwareType, bool canUseShortString = false)
        {
            // The temporary is always placed on the local stack, never the in-out area.
            var compilerRef = new InstructionCompilerReference(uid, GetTempLocal(softwareType, lStackStorageType: LocalStackStorageType.InLocalStack, null, canUseShortString));
            return compilerRef;
        }

        /// <summary>
        /// This method creates temporary ident for the specified type.
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="optype">Type of the operand.</param>
        /// <param name="paramArea">Parameter area type.</param>
        /// <param name="bitSize">The bit size.</param>
        /// <returns></returns>
        public IReference GetTempRef(int uid, TypeClass optype, ParameterArea paramArea, int bitSize)
        {
            ISplSwType identSoftwareType = optype.ToOperandSoftwareType(false);
            var compilerRef = new InstructionCompilerReference(uid, GetTempLocal(paramArea, identSoftwareType, bitSize));
            return compilerRef;
        }

        /// <summary>
        /// Create temporary reference to native ident for given type.
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="ot"></param>
        /// <returns>Reference encapsulating temporary native, wrapped in a IReferenceBL</returns>
        public IReference GetNativeRef(int uid, TypeClass ot)
        {
            var compilerRef = new InstructionCompilerReference(uid, GetNativeIdent(ot));
            return compilerRef;
        }

        /// <summary>
        /// This method creates temporary reference of virtual pointer type.
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="scope"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public IReference GetTempPtrRef(int uid, OperandScope scope, int number = -1)
        {
            // The pointer is freed or kept according to the rules in GetTempPtr.
            INativeIdent nativeIdent = GetTempPtr(scope, number);
            var compilerRef = new InstructionCompilerReference(uid, nativeIdent);
            return compilerRef;
        }

        /// <summary>
        /// Get m_Ptr for given scope.
        /// If there are no free ptr or the given scope is null the function is called recursive.
        /// If the given scope is local and there are not free Local Native ptr a exception will be thrown.
        /// </summary>
        /// <param name="scope">A valid m_Ptr scope</param>
        /// <param name="number">Number of the M-Pointer which is requested (-1 for automatic numbering)</param>
        /// <returns>Returns a m_ptr</returns>
        private INativeIdent GetTempPtr(OperandScope scope, int number)
        {
            INativeIdent nativeIdent = null;

            try
            {
                if (scope == OperandScope.Local)
                {
                    nativeIdent = m_IdentManager.IdentFactory.CreateVirtualResource(TypeClass.Pointer);
                    AddIdentToBeFreed(nativeIdent);
                }
                else
                {
                    // A negative number asks the ident factory to pick the pointer. Only these
                    // automatically numbered pointers, and local ones, are queued for freeing at
                    // the end of the network.
                    if (number < 0)
                    {
                        nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(Location.MCR, scope);
                        AddIdentToBeFreed(nativeIdent);
                    }
                    else
                    {
                        // An explicitly numbered pointer is marked as used and is not added to
                        // m_CompilerTemps, so its lifetime is not ended by FreeUsedNatives.
                        nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(Location.MCR, scope, number);
                        nativeIdent.Used = true;
                    }
                }
            }
            catch (OutOfNativeResoucesException)
            {
                // When no static native pointer is free in a non-local scope, the request is
                // retried once in the local scope with the same number. A second shortage in the
                // local scope ends in an exception, so this recursion is at most one level deep.
                if (scope != OperandScope.Local)
                {
                    //Create a local scope ptr if there are no static native m-ptr free
                    nativeIdent = GetTempPtr(OperandScope.Local, number);
                }
                else
                {
                    throw new CompilerTempIdentProviderException(new ErrorInfo((int)ErrorPriority.None, BlockLogicError.InternalTypeHandlingError, Array.Empty<object>()));
                }
            }
            catch (IdentManagerException e)
            {
                throw new CompilerTempIdentProviderException("Unable to create temporary ptr Ident in Scope=" + scope.ToString(), e);
            }

            if (nativeIdent == null)
            {
                throw new CompilerTempIdentProviderException("Unable to create temporary ptr Ident in Scope=" + scope.ToString());
            }

            return nativeIdent;
        }

        #endregion

        #region Freeing of temporary idents
        /// <summary>
        /// Adds an Ident to the list of used Natives whose lifetime will be ended
        /// at the last statement of each network.
        /// </summary>
        /// <param name="ident"></param>
        /// <seealso cref="FreeUsedNatives"/>
        public void AddIdentToBeFreed(IIdent ident)
        {
            // Duplicates are not filtered, so an ident added twice gets two end-of-lifetime
            // entries.
            m_CompilerTemps.Add(ident);
        }

        /// <summary>
        /// Adds an Ident to the list of used loop Natives whose lifetime will be ended
        /// at the given last statement.
        /// </summary>
        /// <param name="ident"></param>
        /// <seealso cref="FreeUsedLoopNatives"/>
        public void AddLoopIdentToBeFreed(IIdent ident)
        {
            m_LoopTemps.Add(ident);
        }


        /// <summary>
        /// Frees all idents which are currently beed managed by m_CompilerTemps of the CompilerTempIdentProvider Instance.
        /// </summary>
        /// <param name="lastStatement"></param>
        public void FreeUsedNatives(IPlusStatement lastStatement)
        {
            // The statement is required even when nothing is queued.
            if (lastStatement == null)
            {
                throw new ArgumentNullException("lastStatement");
            }

            if ((m_IdentManager != null) && (m_CompilerTemps != null))
            {
                // Lifetimes end in the order the idents were handed out. The list is cleared
                // afterwards, so each batch is ended only once.
                foreach (IIdent ident in m_CompilerTemps)
                {
                        lastStatement.AddEndLifetime(ident);
                }
                m_CompilerTemps.Clear();
            }
        }

        /// <summary>
        /// Frees all idents which are currently being managed by m_LoopTemps of the CompilerTempIdentProvider Instance.
        /// </summary>
        /// <param name="lastStatement"></param>
        public void FreeUsedLoopNatives(IPlusStatement lastStatement)
        {
            if (lastStatement == null)
            {
                throw new ArgumentNullException("lastStatement");
            }

            if ((m_IdentManager != null) && (m_LoopTemps != null))
            {
                // Same rule as FreeUsedNatives, but only for idents added through
                // AddLoopIdentToBeFreed. Network temporaries are left queued.
                foreach (IIdent ident in m_LoopTemps)
                {
                    lastStatement.AddEndLifetime(ident);
                }

                m_LoopTemps.Clear();
            }
        }

        #endregion Freeing of temporary idents

        #endregion ICompilerTempIdentProvider Members
    }
}
