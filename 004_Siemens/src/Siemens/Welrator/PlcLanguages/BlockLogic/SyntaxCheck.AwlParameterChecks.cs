using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public partial class SyntaxCheck
    {
        /// <summary>
        /// Special check for constants: a constant can't be written, a bool constant on a line-in pin or EN needs a PLC
        /// that allows it, and the rest is the general accessibility check.
        /// </summary>
        public bool CheckAccessibilityConstant(IIdent ident, PinDirection pinDir, int uid, IList<DataTypeConditions> dataTypeConditionsList,
            ISplSwType[] pinTypeArray, string pinName, GateCheckExceptionRule gateException, CheckTypeExceptionRule checkTypeException,
            TypeClass blockType, bool isLineInPinOrEN, ICompileUnit compileUnit, out ErrorInfo errorInfo)
        {
            errorInfo = new ErrorInfo();
            bool isPlusPlc = IECPLObject.PLC.IsPlusPLC;
            TypeClass identType = IdentInfo.TypeFromIdentForSyntaxCheck(ident, isPlusPlc, gateException);

            // As in the STL check: only pointer, ANY and untyped address constants may stand on a pin that is written.
            if ((pinDir == PinDirection.Output || pinDir == PinDirection.InOut)
                && identType != TypeClass.POINTER && identType != TypeClass.ANY && identType != TypeClass.VOID)
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.CONSTANT_TYPE_UNALLOWED);
                return false;
            }

            if (isLineInPinOrEN && identType == TypeClass.BOOL && !m_DeviceDependencies.ConstantOnInputAllowed)
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.ErrConstantNotAllowed);
                return false;
            }

            // Guess: compileUnit is not needed by these rules; a constant is never an instance DB and has no formal side member.
            return CheckAccessibility(ident, pinDir, uid, dataTypeConditionsList, pinTypeArray, false, gateException,
                checkTypeException, pinName, blockType, null, out errorInfo);
        }

        /// <summary>
        /// Asks the client extensions (e.g. the fail-safe one) whether the operand may be used with this dataflow
        /// direction; each refusal becomes one ErrorInfo.
        /// </summary>
        public bool CheckFailSafeAccess(IIdent ident, int uid, IBlock parentBlock, IdentClientSyntaxCheckExtensionDataflowDirection pinDirection, out ErrorInfo[] errorInfo)
        {
            List<ErrorInfo> errorInfos = new List<ErrorInfo>();
            // Guess: parentBlock is not consulted; the extensions judge the operand through the ident's own context.
            foreach (IIdentClientSyntaxCheckExtension extension in IdentSyntaxCheckExtensions)
            {
                if (!extension.CheckOperand(ident, pinDirection, out BlockLogicError blockLogicError, out string location))
                {
                    errorInfos.Add(new ErrorInfo(uid, blockLogicError, location));
                }
            }
            errorInfo = errorInfos.ToArray();
            return errorInfos.Count == 0;
        }

        /// <summary>
        /// A REMOTE parameter takes what an ANY pointer takes: an address or pointer constant, a remote or ANY
        /// operand, a data block or a variable of a type ANY may point to, with classic access.
        /// </summary>
        public bool CheckRemoteDateType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, out ErrorInfo errorInfo)
        {
            errorInfo = new ErrorInfo();
            bool targetIsPlus = IECPLObject.PLC.IsPlusPLC;
            TypeClass identType = IdentInfo.TypeFromIdentForSyntaxCheck(ident, targetIsPlus, gateException);

            bool validType = ident is IConstant || ident is IDBBlock
                || identType == TypeClass.REMOTE || identType == TypeClass.ANY || identType == TypeClass.POINTER;
            if (!validType)
            {
                TypeClass identBaseType = HWOperandTypeMapping.HWTypeToBaseType(identType);
                foreach (ISplSwType anyType in GetTypesForAny(TypeClass.AnySimatic))
                {
                    if (identBaseType == anyType.TypeClass)
                    {
                        validType = true;
                        break;
                    }
                }
            }

            if (!validType)
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatch, GetTypeNameFromIdent(ident), "Remote", pinName);
                return false;
            }

            if ((ident is ISimaticStorage || ident is IDBBlock)
                && IdentInfo.NeedClassicAccessCheck(ident, identType, TypeClass.REMOTE) && !IdentInfo.IsClassicAccess(ident))
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_ClassicAccessRequired);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Without support of unequal sizes: a string variable must have the pin's length, a string constant must fit.
        /// </summary>
        [Obsolete("use the new CheckStringType with support unequal size and  lossy implicit conversion")]
        public bool CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName, PinDirection pinDir, out ErrorInfo errorInfo)
        {
            return CheckStringType(ident, uid, pinName, pinStringLen, pinTypeName, pinDir, false, false, out errorInfo, out ConversionType implicitConversionType);
        }

        public bool CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName,
            PinDirection pinDir, bool isImplicitConversionErrorPossibleSupported, out ErrorInfo errorInfo)
        {
            return CheckStringType(ident, uid, pinName, pinStringLen, pinTypeName, pinDir, isImplicitConversionErrorPossibleSupported, out errorInfo, out ConversionType implicitConversionType);
        }

        public bool CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName,
            PinDirection pinDir, bool isImplicitConversionErrorPossibleSupported, out ErrorInfo errorInfo, out ConversionType implicitConversionType)
        {
            return CheckStringType(ident, uid, pinName, pinStringLen, pinTypeName, pinDir, true, isImplicitConversionErrorPossibleSupported, out errorInfo, out implicitConversionType);
        }

        /// <summary>
        /// Compares the STRING length of the ident with the pin's: the data flows from the ident into an input pin and
        /// from the pin into the ident on an output; an in/out pin passes the string itself, so the lengths must be equal.
        /// A longer source is a lossy conversion: accepted as ImplicitErrorPossible only where that is supported.
        /// </summary>
        private bool CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName, PinDirection pinDir,
            bool isUnequalSizeSupported, bool isImplicitConversionErrorPossibleSupported, out ErrorInfo errorInfo, out ConversionType implicitConversionType)
        {
            errorInfo = new ErrorInfo();
            implicitConversionType = ConversionType.None;

            if (ident is IConstant)
            {
                IInitInfo initInfo = ((IConstant)ident).ConstantValue;
                return initInfo == null || CheckConstant(uid, initInfo, initInfo.DataType, (int)pinStringLen, out errorInfo);
            }

            IMemberContainer identNavItem = GetInterfaceMember(ident);
            if (identNavItem == null || !identNavItem.TypeData.IsAnyString)
            {
                // No declared string length to compare with.
                return true;
            }

            uint identStringLen = (uint)identNavItem.TypeData.MaxStringLength;
            if (identStringLen == pinStringLen)
            {
                return true;
            }

            if (isUnequalSizeSupported && pinDir != PinDirection.InOut)
            {
                uint srcStringLen = (pinDir == PinDirection.Output) ? pinStringLen : identStringLen;
                uint destStringLen = (pinDir == PinDirection.Output) ? identStringLen : pinStringLen;
                if (CheckStringLength(srcStringLen, destStringLen))
                {
                    implicitConversionType = ConversionType.Implicit;
                    return true;
                }
                if (isImplicitConversionErrorPossibleSupported)
                {
                    implicitConversionType = ConversionType.ImplicitErrorPossible;
                    return true;
                }
            }

            errorInfo = new ErrorInfo(uid, BlockLogicError.DATA_TYPES_NOT_COMPATIBLE,
                GetStringTypeNameWithLength(IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, identNavItem), identStringLen),
                GetStringTypeNameWithLength(pinTypeName, pinStringLen), pinName);
            return false;
        }

        /// <summary>
        /// A TYPE_ID parameter takes a data type or an instance DB (only the latter where OnlyInstanceType is asked).
        /// </summary>
        public bool CheckTypeIdType(IIdent ident, int uid, TypeClass identType, string pinName,
            IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
        {
            errorInfo = new ErrorInfo();
            bool onlyInstanceType = dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.OnlyInstanceType);

            if (ident is IDBBlock && IdentInfo.IsTypeInstanceType(((IDBBlock)ident).Type))
            {
                return true;
            }
            if (!onlyInstanceType && (ident is IDirectType || ident is IDataTypeBlock))
            {
                return true;
            }

            errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatch, GetTypeNameFromIdent(ident), "TYPE_ID", pinName);
            return false;
        }

        /// <summary>
        /// Compares the ident's interface member with the pin's member (type, structure, accessibility, areas).
        /// </summary>
        public bool CompareNavigatorItem(int uid, IIdent ident, IMemberContainer pinNavItem, GateCheckExceptionRule gateException,
            PinDirection pinDir, IList<DataTypeConditions> dataTypeConditionsList, string formalSideName, out ErrorInfo errorInfo)
        {
            IMemberContainer identNavItem = GetInterfaceMember(ident);
            if (pinNavItem == null || identNavItem == null)
            {
                errorInfo = GetCompareNavigatorError(uid, ident, identNavItem, pinNavItem, gateException, formalSideName);
                return false;
            }

            if (!CompareNavigatorItem(uid, pinNavItem, identNavItem, gateException, pinDir, ident is IInterfaceAccess,
                    IsNavigatorItemSymbolicOnly(pinNavItem), IsNavigatorItemSymbolicOnly(identNavItem), false,
                    !DoNotCheckAreasOfParam(pinNavItem, identNavItem), dataTypeConditionsList, out errorInfo))
            {
                // A check that failed without a specific error gets the general one.
                if (errorInfo.BlockLogicError == BlockLogicError.UNDEFINED_ERROR)
                {
                    errorInfo = GetCompareNavigatorError(uid, ident, identNavItem, pinNavItem, gateException, formalSideName);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the block whose interface holds the member has symbolic access only.
        /// </summary>
        private static bool IsNavigatorItemSymbolicOnly(IMemberContainer navItem)
        {
            IMemberContainer root = navItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            // Guess: the interface's root member carries the block as its external block logic.
            IIECPLObject block = root.TypeData.GetExternalBlockLogic() as IIECPLObject;
            return block != null && block.OnlySymbolicAccess;
        }
    }
}
