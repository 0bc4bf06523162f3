using Siemens.Automation.DomainServices.Interfaces;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.TechnologicalService;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// This interface defines an API which shall be used by Block Editor and Device Configurator (TIA).
    /// </summary>
    public interface ISyntaxCheckInternal : ISyntaxCheck, IDisposable
    {
        /// <summary>
        /// The working context the syntax check is attached to; null before it is attached.
        /// </summary>
        Siemens.Automation.Basics.IWorkingContext WorkingContext { get; }

        /// <summary>
        /// CheckParameterType - Checks if ident parameter has data type which is allowed by the parameter section (IN, OUT, INOUT) and the data type itself .
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="blockType">Type Class of the Block which is called</param>
        /// <param name="checkTypeException">If some exceptions are possible</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="isPlusTarget">isPlusTarget</param>
        /// <param name="isCallBox">isCallBox</param>
        /// <param name="ident">Formal Ident</param>
        /// <param name="identSection">Section of the formal parameter</param>
        /// <param name="identType">Type of the formal parameter</param>
        /// <param name="isPinBoolType">isPinBoolType</param>
        /// <param name="pinDirection">Pin Direction</param>
        /// <param name="pinSectionName">Name of the section of the pin - e.g. Temp, Input, Output, ...</param>
        /// <param name="pinFormalName">Name of the pin</param>
        /// <param name="dataTypeConditions">DataTypeCheckList</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        
        bool CheckAccessSectionAndParamTypeIsAllowed(int uid, TypeClass blockType, CheckTypeExceptionRule checkTypeException,
                                                     GateCheckExceptionRule gateException, bool isPlusTarget, bool isCallBox,
                                                     IIdent ident, Section identSection, TypeClass identType,
                                                     bool isPinBoolType, PinDirection pinDirection,
                                                     string pinSectionName, string pinFormalName,
                                                     IList<DataTypeConditions> dataTypeConditions, out ErrorInfo errorInfo);


        /// <summary>
        /// CheckAlarmIdent - Checks if ident is a valid identifier in a Call Instruction.
        /// </summary>
        /// <param name="userIdent">Original ident</param>
        /// <param name="refIdOfInstanceDB">refIdOfInstanceDB</param>
        /// <param name="xRefLocation">xRefLocation</param>
        /// <param name="paramName">paramName</param>
        /// <param name="expectedType">expectedType</param>
        /// <returns>result</returns>
        IIdent CheckAlarmIdent(
            IIdent userIdent,
            int refIdOfInstanceDB,
            CrossRefLocation xRefLocation,
            string paramName,
            TypeClass expectedType
        );

        /// <summary>
        /// CheckHWTypes - Check if identifier types
        ///     - identType and formalType have identical HW types 
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="identType">identType</param>
        /// <param name="formalType">formal type</param>
        /// <param name="isAssignment">isAssignment</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckHWTypes(int uid, TypeClass identType, ISplSwType formalType, bool isAssignment, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckHWTypes - Check if identifier types
        ///     - ident and pin type have identical HW types 
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="identType">identType</param>
        /// <param name="pinType">pin type</param>
        /// <param name="isAssignment">isAssignment</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckHWTypes(int uid, TypeClass identType, ISplSwType[] pinType, bool isAssignment, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckStringCharAccess - Checks if Ident has access on a character in an accessible Variable
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Ident</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckStringCharAccess(int uid, IIdent ident, out ErrorInfo errorInfo);

        /// <summary>
        /// Check if the ident is only of type char (ARRAY[*] OF CHAR)
        /// </summary>
        /// <param name="dataTypeConditions">conditions</param>
        /// <param name="ident">Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinTypeArray">actual type of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckOnlyArrayOfCharType(IList<DataTypeConditions> dataTypeConditions, IIdent ident, int uid, ISplSwType[] pinTypeArray, out ErrorInfo errorInfo);

        /// <summary>
        /// @brief Possible data categories for the implicit conversion is checked for determining the violation of the aforesaid condition, if any.
        /// </summary>
        /// <param name="ident">Ident</param>
        /// <param name="expectedType">expectedType</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckIsImplicitConvertAllowed(IIdent ident, TypeClass expectedType, out ErrorInfo errorInfo);


        /// <summary>
        /// Is the codedFailsafe mode relevant? The parent block must be a failsafe block or the external coding has to be switched on.
        /// This feature is needed after the removing of the "failsafe CS flag"
        /// </summary>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool IsCodedFailsafeBlockOrLibWriterMode { get; }

        /// <summary>
        /// The value indicates, if the used parent block is failsafe or not.
        /// </summary>
        bool IsParentFailsafe { get; }

        /// <summary>
        /// Return the type name in a readable format regardless of the language setting set in the render setting.
        /// </summary>
        string GetTypeNameFromIdent(IIdent ident);

        /// <summary>
        /// Returns the type name in a readable format regardless of the language setting set in the render setting
        /// and the index of the found type in the typesHash, iff the type is a USER_TYPE.
        /// If the type is not a USER_TYPE, then it returns -1.
        /// </summary>
        string GetTypeNameFromIdent(IIdent ident, out int ridNumber);

        /// <summary>
        /// Checks if ident parameter has User_Defined_Variant as data type allowed by the parameter section (IN, OUT, INOUT) and the data type itself.
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="identType">Type of the formal parameter</param>
        /// <param name="identSection">Section of the formal parameter</param>
        /// <param name="pinTypeArray">Actual data type of the parameter</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckVariantDataType(IIdent ident, int uid, TypeClass identType, Section identSection,
                                    ISplSwType[] pinTypeArray, string pinName,
                                    GateCheckExceptionRule gateException, IList<DataTypeConditions> dataTypeConditionsList, 
                                    out ErrorInfo errorInfo);

        /// <summary>
        /// CheckParameterType - Checks if ident parameter has data type which is allowed by the parameter section (IN, OUT, INOUT) and the data type itself .
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="identType">Type of the formal parameter</param>
        /// <param name="identSection">Section of the formal parameter</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckParameterType(IIdent ident, int uid, TypeClass identType, Section identSection, string pinName, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckTypeIdType - Checks if ident parameter has TYPE_ID ,this is only allowed as LAD or IDB.
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="identType">Type of the formal parameter</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="dataTypeConditionsList">Conditions of the data type</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckTypeIdType(IIdent ident, int uid, TypeClass identType, string pinName, 
                             IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo);

        /// <summary>
        /// CompareBasisTypes - Checks if identifier HW types are compatable
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="identType">Type of the formal parameter</param>
        /// <param name="pinTypeArray">Actual data type of the parameter</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CompareBasisTypes(IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, GateCheckExceptionRule gateException);

        /// <summary>
        /// CompareBasisTypes - Checks if identifier types are compatible.
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="identType">Type of the formal parameter</param>
        /// <param name="pinTypeArray">Actual data type of the parameter</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="pinDir">pinDir</param>
        /// <param name="listConditions">Conditions of the data type</param>
        /// <param name="isUserOrTypeQualifierConstant">isUserOrTypeQualifierConstant</param>
        /// <param name="originalPinType">originalPinType</param>
        /// <param name="checkTypeException">checkTypeException</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CompareBasisTypes(IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, GateCheckExceptionRule gateException, PinDirection pinDir, IList<DataTypeConditions> listConditions, bool isUserOrTypeQualifierConstant, ISplSwType originalPinType, out CheckTypeExceptionRule checkTypeException);

        /// <summary>
        /// CheckAnyDataType - Checks if ident parameter has data type ANY which is allowed by the expected data type .
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="pinTypeArray">Actual type of the pin</param>
        /// <param name="pinDir">Pindirection of the pin</param>
        /// <param name="parentBlockType">Type of the parent of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAnyDataType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException,
                              IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, PinDirection pinDir, TypeClass parentBlockType, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckAnyDataType - Checks if ident parameter has data type ANY which is allowed by the expected data type .
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="pinTypeArray">Actual type of the pin</param>
        /// <param name="pinDir">Pindirection of the pin</param>
        /// <param name="parentBlockType">Type of the parent of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <param name="charRangeForHighlight">Highlight for the message</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAnyDataType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException,
                              IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, PinDirection pinDir, 
                              TypeClass parentBlockType, out ErrorInfo errorInfo, out CharacterRange[] charRangeForHighlight);

        /// <summary>
        /// CheckPointerDataType - Checks if ident parameter has data type POINTER which is allowed by the expected data type .
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="pinTypeArray">Actual data type of the parameter</param>
        /// <param name="pinDir">Pindirection of the pin</param>
        /// <param name="parentBlockType">Type of the parent of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckPointerDataType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, ISplSwType[] pinTypeArray, PinDirection pinDir, TypeClass parentBlockType, out ErrorInfo errorInfo);


        /// <summary>
        /// GetInterfaceMember - Gets the corresponding IMemberContainer of the left side of a call box.
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <returns>IMemberContainer IResultDataContainerEx</returns>
        IMemberContainer GetInterfaceMember(IIdent ident);

        /// <summary>
        /// Returns the array type and informs if this array element is existing.
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="navItem">navItem</param>
        /// <param name="childExist">childExist</param>
        /// <returns>array type and if it is implicit Conversion</returns>
        bool GetArrayTypeInfoFromIdent(IIdent ident, out IMemberContainer navItem, out bool childExist);
        
        /// <summary>
        /// CheckIsIdentArrayElementOrStructMember - Checks if ident parameter is an array element or a struct member if it is of type TIMER or COUNTER.
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Formal Ident</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="formalSideDirection">Pindirection of the formal side</param>
        /// <param name="expectedType">expectedType</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckIsIdentArrayElementOrStructMember(int uid, IIdent ident, IList<DataTypeConditions> dataTypeConditionsList, 
                                                    PinDirection formalSideDirection, TypeClass expectedType, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckAccessibility - Checks if ident is an accessible ident at actual position
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="xrefAccessKind">Crossreference access kind</param>
        /// <param name="uid">Object Id</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="pinType">PinType</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAccessibility(IIdent ident, CrossRefAccessKind xrefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList,
                                ISplSwType pinType, GateCheckExceptionRule gateException, string pinName, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckAccessibility - Checks if ident is an accessible ident at actual position
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="pinDir">Direction of the pin</param>
        /// <param name="uid">Object Id</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="pinTypeArray">Actual type of the pin</param>
        /// param name="isOperandInstanceDB">isOperandInstanceDB</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="checkTypeException">If some exceptions are possible</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAccessibility(IIdent ident, PinDirection pinDir, int uid, IList<DataTypeConditions> dataTypeConditionsList,
                                ISplSwType[] pinTypeArray, bool isOperandInstanceDB, GateCheckExceptionRule gateException,
                                CheckTypeExceptionRule checkTypeException,
                                string pinName, out ErrorInfo errorInfo);

        /// <summary>
        /// The 3rd information, is needed because it could happen, that the interface could not be queried (e.g. NortaVelFilters), so the HW Type and the expected type could have to be compared.
        /// CheckAccessibility - Checks if ident is an accessible ident at actual position
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="xrefAccessKind">Crossreference access kind</param>
        /// <param name="uid">Object Id</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="pinType">pinType</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="blockType">Typeclass of parent block of the pin</param>
        /// <param name="formalSideMember">Formal side ICNavItem</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAccessibility(IIdent ident, CrossRefAccessKind xrefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList,
                                ISplSwType pinType, GateCheckExceptionRule gateException, string pinName, TypeClass blockType,
                                IMemberContainer formalSideMember, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckAccessibility - Checks if ident is an accessible ident at actual position
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="pinDir">Direction of the pin</param>
        /// <param name="uid">Object Id</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="pinTypeArray">Actual type of the pin</param>
        /// param name="isOperandInstanceDB">isOperandInstanceDB</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="checkTypeException">If some exceptions are possible</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="blockType">Typeclass of parent block of the pin</param>
        /// <param name="formalSideMember">Formal side ICNavItem</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAccessibility(IIdent ident, PinDirection pinDir, int uid, IList<DataTypeConditions> dataTypeConditionsList,
                                ISplSwType[] pinTypeArray, bool isOperandInstanceDB, GateCheckExceptionRule gateException,
                                CheckTypeExceptionRule checkTypeException,
                                string pinName, TypeClass blockType, IMemberContainer formalSideMember, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckAccessibilityConstant - Checks if the ident is a valid constant identifier
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="xrefAccessKind">Crossreference access kind</param>
        /// <param name="uid">Object Id</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <param name="pinType">Type of pin</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="gateException">Is GateCheckException allowed?</param>
        /// <param name="blockType">Type of the parent block</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAccessibilityConstant(IIdent ident, CrossRefAccessKind xrefAccessKind, int uid,
                                        IList<DataTypeConditions> dataTypeConditionsList, ISplSwType pinType,
                                        string pinName, GateCheckExceptionRule gateException, TypeClass blockType,
                                        out ErrorInfo errorInfo);

        /// <summary>
        /// CheckAccessibilityConstant - Checks if the ident is a valid constant identifier
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="pinDir">Pindirection</param>
        /// <param name="uid">Object Id</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="pinTypeArray">Actual type of the pin</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="gateException">Is GateCheckException allowed?</param>
        /// <param name="checkTypeException">If some exceptions are possible</param>
        /// <param name="blockType">Type of the parent block</param>
        /// <param name="isLineInPinOrEN">isLineInPinOrEN</param>
        /// <param name="compileUnit">compileUnit</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAccessibilityConstant(IIdent ident, PinDirection pinDir, int uid, 
                                        IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray,
                                        string pinName, GateCheckExceptionRule gateException,
                                        CheckTypeExceptionRule checkTypeException,
                                        TypeClass blockType, bool isLineInPinOrEN, ICompileUnit compileUnit, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckPartQualifiedAccess - Checks if if the structure member is accessible or not
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Formal Ident</param>
        /// <param name="formalName">Formal Name of the pin</param>
        /// <param name="calleeBlockType">Type of called block</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckPartQualifiedAccess(int uid, IIdent ident,string formalName, TypeClass calleeBlockType, out ErrorInfo errorInfo);

        /// <summary>
        /// GetTypesForExtraConvertRules - Provides an array of types with extra implicit conversion rules
        /// </summary>
        /// <returns>array Of ISplSwType</returns>
        ISplSwType[] GetTypesForExtraConvertRules();

        /// <summary>
        /// CompareNavigatorItem - Checks if ident and pin are comparable
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">IIdent</param>
        /// <param name="pinNavItem">pinNavItem</param>
        /// <param name="gateException"></param>
        /// <param name="pinDir">pin direction</param>
        /// <param name="dataTypeConditionsList">data type conditions</param>
        /// <param name="formalSideName">formalSideName</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CompareNavigatorItem(int uid, IIdent ident, IMemberContainer pinNavItem,
            GateCheckExceptionRule gateException, PinDirection pinDir, IList<DataTypeConditions> dataTypeConditionsList,
            string formalSideName, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckRemoteDateType - Checks if ident parameter has data type REMOTE which is allowed by the expected data type .
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckRemoteDateType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckStringType - Checks if the ident can be connected to the pin due to the length of the STRING type.
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="pinStringLen">pinStringLen</param>
        /// <param name="pinTypeName">pinTypeName</param>
        /// <param name="pinDir">pinDir</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        [Obsolete("use the new CheckStringType with support unequal size and  lossy implicit conversion")]
        bool CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName, PinDirection pinDir, out ErrorInfo errorInfo);

        /// Checks if the ident can be connected to the pin due to the length of the STRING type. (Overloaded Version as the old one is still using within SyntaxCheckServices)
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="pinStringLen">pinStringLen</param>
        /// <param name="pinTypeName">pinTypeName</param>
        /// <param name="pinDir">pinDir</param>
        /// <param name="isImplicitConversionErrorPossibleSupported">isImplicitConversionErrorPossibleSupported</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName,
            PinDirection pinDir, bool isImplicitConversionErrorPossibleSupported, out ErrorInfo errorInfo);

        /// Checks if the ident can be connected to the pin due to the length of the STRING type. (Overloaded Version with IMPLICIT_CONVERSION_ERROR_POSSIBLE support)
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="pinStringLen">pinStringLen</param>
        /// <param name="pinTypeName">pinTypeName</param>
        /// <param name="pinDir">pinDir</param>
        /// <param name="isImplicitConversionErrorPossibleSupported">isImplicitConversionErrorPossibleSupported</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <param name="implicitConversionType">implicitConversionType</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckStringType(IIdent ident, int uid, string pinName, uint pinStringLen, string pinTypeName,
            PinDirection pinDir, bool isImplicitConversionErrorPossibleSupported, out ErrorInfo errorInfo, out ConversionType implicitConversionType);
        
        /// <summary>
        /// CheckFailSafeAccess - Checks if a access between fail-safe and non-fail-safe block was done.
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="parentBlock">Parent block</param>
        /// <param name="pinDirection">Direction of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckFailSafeAccess(IIdent ident, int uid, IBlock parentBlock,IdentClientSyntaxCheckExtensionDataflowDirection pinDirection, out ErrorInfo[] errorInfo);

        /// <summary>
        /// CheckInstanceOnCall - Checks if the callee is allowed as input/inout parameter of the input/inout parameter if teh formalIdent is a static instance
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="isInstructionImplementedAsCodeBlock">isInstructionImplementedAsCodeBlock</param>
        /// <param name="instanceIdent">InstanceIdent</param>
        /// <param name="isPlusTarget">isPlusTarget</param>
        /// <param name="pinType">pinType</param>
        /// <param name="pinRidNumber">pinRidNumber</param>
        /// <param name="pinVersionGuid">pinVersionGuid</param>
        /// <param name="pinName">pinName</param>
        /// <param name="identType">identType</param>
        /// <param name="identRidNumber">identRidNumber</param>
        /// <param name="identVersionGuid">identVersionGuid</param>
        /// <param name="identName">identName</param>
        /// <param name="ignoreSectionCheck">ignoreSectionCheck or not</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckInstanceOnCall(int uid, bool isInstructionImplementedAsCodeBlock, IIdent instanceIdent,
            bool isPlusTarget, TypeClass pinType, int pinRidNumber, Guid pinVersionGuid, string pinName, TypeClass identType,
            int identRidNumber, Guid identVersionGuid, string identName, out bool ignoreSectionCheck, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckFBFCAsParameter - Checks if the ident is a type which has a checkbox to transfer it as a parameter = FC, SFC, FB
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Formal Ident</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckFBFCAsParameter(int uid, IIdent ident, out ErrorInfo errorInfo);

        /// <summary>
        /// GetMoveTypes
        /// </summary>
        /// <param name="isPlusTarget">isPlusTarget</param>
        /// <param name="pinDir">pinDir</param>
        /// <param name="gateException">gateException</param>
        /// <returns>ISplSwType Array</returns>
        ISplSwType[] GetMoveTypes(bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException);

        /// <summary>
        /// GetMoveTypes
        /// </summary>
        /// <param name="isPlusTarget">isPlusTarget</param>
        /// <param name="pinDir">pinDir</param>
        /// <param name="opType">pinDir</param>
        /// <param name="gateException">gateException</param>
        /// <returns>ISplSwType Array-</returns>
        ISplSwType[] GetMoveTypes(bool isPlusTarget, PinDirection pinDir, TypeClass opType,GateCheckExceptionRule gateException);

        /// <summary>
        /// CheckArrayDataType - Checks if the ident is an array and if it is an array the sub types and every dimension has to be equal .
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Formal Ident</param>
        /// <param name="pinType">pinType</param>
        /// <param name="pinNavItem">pinNavItem</param>
        /// <param name="gateException">gateException</param>
        /// <param name="isPlusTarget">isPlusTarget</param>
        /// <param name="pinDir">Pindirection of the pin</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="formalName">Formal Name of the pin</param>
        /// <param name="originalPinType">originalPinType</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckArrayDataType(int uid, IIdent ident, ISplSwType[] pinType, IMemberContainer pinNavItem,
            GateCheckExceptionRule gateException, bool isPlusTarget, PinDirection pinDir, IList<DataTypeConditions> dataTypeConditionsList,
            string formalName, ISplSwType originalPinType, out ErrorInfo errorInfo);
        
        /// <summary>
        /// CheckArraysSubTypeOnMove - Checks at move call boxes if
        ///     - the pin and ident are arrays
        ///     - if the array sub types (in most cases the first element of the multi elements) are equal
        /// </summary>
        /// <param name="identNavItem">identNavItem</param>
        /// <param name="isPlusTarget">isPlusTarget</param>
        /// <param name="pinDir">Pindirection of the pin</param>
        /// <param name="gateException">gateException</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckArraysSubTypeOnMove(IMemberContainer identNavItem, bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException);

        /// <summary>
        /// CheckArrayDimensionsOnMove - Checks at move call boxes
        /// </summary>
        /// <param name="identNavItem">IIdent</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckArrayDimensionsOnMove(IMemberContainer identNavItem, GateCheckExceptionRule gateException);

        /// <summary>
        /// CheckIsArrayAccessToFirstElementOfArray - Checks if the ident is an array.
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckIsArrayAccessToFirstElementOfArray(IIdent ident, int uid, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckFBTDataType - Checks if the data type of a pin is connected to a FBT parameter
        /// </summary>
        /// <param name="ident">Formal Ident</param>
        /// <param name="uid">Object Id</param>
        /// <param name="pinName">Name of the pin</param>
        /// <param name="pinType">Actual type of the pin</param>
        /// <param name="pinBlock">pinBlock</param>
        /// <param name="gateException">If some exceptions are possible</param>
        /// <param name="identType">Type of the formal parameter</param>
        /// <param name="pinDir">Pindirection of the pin</param>
        /// <param name="pinRid">pinRid</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckFBTDataType(IIdent ident, int uid, string pinName, ISplSwType[] pinType, IIECPLObject pinBlock,
            GateCheckExceptionRule gateException, TypeClass identType, PinDirection pinDir, uint pinRid, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckReferenceToFbtAssignment
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="formalIdent">formalIdent</param>
        /// <param name="actualIdent">actualIdent</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckReferenceToFbtAssignment(int uid, IIdent formalIdent, IIdent actualIdent, out 
            ErrorInfo errorInfo);

        /// <summary>
        /// CheckReferenceToFbtCall
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="formalMember">formalMember</param>
        /// <param name="actualIdent">actualIdent</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckReferenceToFbtCall(int uid, IMember formalMember, IIdent actualIdent, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckNullMultiFb
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="pinRid">pinRid</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckNullMultiFb(int uid, uint pinRid, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckOffsetOnReferencePin - Checks if there is an OFFSET assigned to a pointer
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Ident with OFFSET assigned to the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckOffsetOnReferencePin(int uid, IIdent ident, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckSetResetBitField - Checks if an operand can be used as a designator
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Ident of the operand</param>
        /// <param name="identRange">Range of the ident</param>
        /// <param name="refIdOfInstance">refIdOfInstance</param>
        /// <param name="pinDirection">Pindirection of the pin</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckSetResetBitField(int uid, IIdent ident, OperandRange identRange, int refIdOfInstance, PinDirection pinDirection, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckAlarmType - Checks which block type a block with ALARM_8 Block or ALARM_DQ is allowed to call.
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">Ident</param>
        /// <param name="pinName">Pin name</param>
        /// <param name="blockType">blockType</param>
        /// <param name="identType">identType</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckAlarmType(int uid, IIdent ident, string pinName, TypeClass blockType, TypeClass identType, out ErrorInfo errorInfo);

        /// <summary>
        /// CheckIsAlarmIdent - Checks if ident is an S_ALARM or SQ_ALARM if this type is available
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">IIdent</param>
        /// <param name="identType">identType</param>
        /// <param name="pinTypeArray">pinTypeArray</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckIsAlarmIdent(int uid, IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, out ErrorInfo errorInfo);

        /// <summary>
        /// TypesOnTarget (Property)
        /// </summary>
        List<string> TypesOnTarget { get; }

        /// <summary>
        /// get attribute: fullLRealSupport (Property)
        /// </summary>
        bool FullLRealSupport { get; }

        /// <summary>
        /// get attribute: maxOperandForJL (Property)
        /// </summary>
        int MaxOperandForJL { get; }

        /// <summary>
        /// get attribute: maxOperandForMUX (Property)
        /// </summary>
        int MaxOperandForMUX { get; }

        /// <summary>
        /// get attribute: isUsedPlcLanguageLevel6 (Property)
        /// </summary>
        bool IsUsedPlcLanguageLevel6 { get; }

        /// <summary>
        /// CheckUDTDataType - Checks the data type UDT.
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">IIdent</param>
        /// <param name="formalPinName">Formal Name of the pin</param>
        /// <param name="formalPinTypes">Actual data type of the parameter</param>
        /// <param name="pinNavItem">pinNavItem</param>
        /// <param name="gateException">gateException</param>
        /// <param name="formalPinDirection">Pindirection of the pin</param>
        /// <param name="dataTypeConditionsList">Actual conditions of the data type</param>
        /// <param name="errorInfo">Holds error information</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckUDTDataType(int uid, IIdent ident, string formalPinName, ISplSwType[] formalPinTypes,
            IMemberContainer pinNavItem, GateCheckExceptionRule gateException, PinDirection formalPinDirection,
            IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo);

        /// <summary>
        /// CountOfAnyHighlight
        /// </summary>      
        /// <param name="inputText">inputText</param>
        /// <param name="findText">findText</param>
        /// <param name="highlightList">highlightList</param>
        /// <returns>highlight array</returns>
        CharacterRange CountOfAnyHighlight(string inputText, string findText, List<CharacterRange> highlightList);

        /// <summary>
        /// ResolveResultOfLibElementSpecificSyntaxCheck
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="paramOfInterest">The LE who needs the service (e.g. TON)</param>
        /// <param name="paramToBeChecked">Contains the "CheckedParameters" of the constant blocks that are called BY the LE indicated by paramOfInterest</param>
        /// <param name="errorLogger">the Error Logger returned from the checking routine of the called LE</param>
        /// <returns>Result for LE specific syntax check service</returns>
        LibElementSpecificSyntaxCheckResult ResolveResultOfLibElementSpecificSyntaxCheck(int uid, ILibElementSpecificSyntaxCheckData[] paramOfInterest,
            ILibElementSpecificSyntaxCheckData[] paramToBeChecked, IErrorLogger errorLogger);

        /// <summary>
        /// CheckUnitIdentStates - Checks if ident's states are supported and if there are any syntax errors.
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">IIdent</param>
        /// <param name="errorInfoList">errorInfoList</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckUnitIdentStates(int uid, IIdent ident, ref IList<ErrorInfo> errorInfoList);

        /// <summary>
        /// GetErrorInfoFromUnitIdentState - Translates an unit ident's state to an error info.
        /// </summary>
        /// <param name="uid">Object Id</param>
        /// <param name="ident">IIdent</param>
        /// <param name="state">IdentStates</param>
        /// <returns>errorInfo</returns>
        ErrorInfo GetErrorInfoFromUnitIdentState(int uid, IIdent ident, IdentStates state);

        /// <summary>
        /// CheckRemanenceNotMixedForDbUsedAsCallParam - Checks if DBs with certain types are remanence consistent.
        /// </summary>
        /// <param name="identType">identType</param>
        /// <param name="dbIdent">dbIdent</param>
        /// <param name="formalType">formalType</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckRemanenceNotMixedForDbUsedAsCallParam(TypeClass identType, IIdent dbIdent, TypeClass formalType);

        /// <summary>
        /// CheckOptimizedDBRemanenceValueSettingsAreEqual - Checks if DBs use the same remanence settings
        /// </summary>
        /// <param name="ident">IIdent</param>
        /// <returns>True-check is OK ,False-check fails</returns>
        bool CheckOptimizedDBRemanenceValueSettingsAreEqual(IIdent ident);
    }

    /// <summary>
    /// Result for LE specific syntax check service
    /// </summary>
    public enum LibElementSpecificSyntaxCheckResult
    {
        /// <summary>
        /// No member has an explicit value, so the numbers follow declaration order from 0 to 3.
        /// NoErrorFound is 0, which makes it the default of any unassigned field or array slot of
        /// this type, so a result that was never set reads as "no error found". Inserting or
        /// reordering members shifts the numbers of every later member, which changes any stored
        /// value or numeric comparison of these results.
        /// </summary>
        NoErrorFound,       //< No Error was found
        /// <summary>
        /// WarningFound is 1, between NoErrorFound and ErrorFound in declaration order. The order
        /// is the only ranking the type itself carries; a numeric comparison that treats a higher
        /// value as more severe holds only while this member stays between those two.
        /// </summary>
        WarningFound,    //< Warning found
        /// <summary>
        /// ErrorFound is 2. It is not the highest value, because NoErrorExpected follows it, so a
        /// check such as "result &gt;= ErrorFound" also matches NoErrorExpected.
        /// </summary>
        ErrorFound,      //< Error found
        /// <summary>
        /// NoErrorExpected is 3 and is a separate value from NoErrorFound (0). Code that tests only
        /// for NoErrorFound to mean "no problem" does not match this member.
        /// </summary>
        NoErrorExpected, //< No Error expected
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Dummy = 4,
        ERROR = 5,
        EnumTypeRequiresSplTypeConversion = 6,
        Failed = 7,
        INCONSISTENT = 8,
        Incompatible = 9,
        NOTCHECKED_MAIN_ID = 10,
        NoProblems = 11,
        VALID = 12,
    }
}
