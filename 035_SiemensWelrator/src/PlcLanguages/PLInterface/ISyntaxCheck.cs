using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
	[PublicUse]
	public interface ISyntaxCheck : IDisposable
	{
		/// <summary>
		/// Setter and getter for Idents.,
		/// </summary>
		IIdentManagerExternal IdentManager { get; set; }

		/// <summary>
		/// Container collecting messages while syntax checks
		/// <remarks>
		/// It is not guaranteed, that all methods in the ISyntaxCheck interface used the FeedbackContext entry.
		/// Example DeletUId(LocationPair[] locationPairArray, IIdentification identification) doesn't use the FeedbackContext entry.
		/// </remarks>
		/// </summary>
		IFeedbackContext FeedbackContext { get; set; }


		/// <summary>
		/// Whether the IEC type check is used in FLG.
		/// </summary>
		bool IecTypecheckInFLG { get; set; }

		#region comment

		/// <summary>
		/// Delete only the UID and used it as comment
		/// </summary>
		void DeleteUId(LocationPair[] locationPairArray, IIdentification identification);

		/// <summary>
		/// Delete only the UID if the dictId is identical
		/// </summary>
		/// <param name="refId">Refernce id</param>
		/// <param name="uId">11 digit internal id</param>
		/// <param name="identification">Identification</param>
		void DeleteUId(int refId, int uId, IIdentification identification);

		/// <summary>
		/// Create new comment in the comment dictionary.
		/// </summary>
		/// <param name="comment">Comment would be add.</param>
		/// <param name="identification">Location of the comment.</param>
		/// <returns>If success, RefId of the comment; If failed, ErrorConstants.</returns>
		int NewComment(string comment, IIdentification identification);

		/// <summary>
		/// get the comment from LC Net
		/// </summary>
		/// <param name="dictId">Dict id, get from the IIdent</param>
		/// <param name="identification">Location</param>
		/// <returns>The comment.</returns>
		string Comment(int dictId, IIdentification identification);

		/// <summary>
		/// change the comment
		/// </summary>
		/// <param name="dictId">Dict id, get from IIdent.</param>
		/// <param name="changedComment">The changed comment.</param>
		/// <param name="identification">Location</param>
		/// <param name="messageCell">message cell.</param>
		/// <returns>True if success, false if failed.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool ChangeComment(int dictId, string changedComment, IIdentification identification, out IMessageCell messageCell);

		/// <summary>
		/// delete the comment
		/// </summary>
		/// <param name="dictId">Dict id, get from IIdent.</param>
		/// <param name="identification">Location</param>
		/// <returns>True if success, false if failed.</returns>
		bool DeleteComment(int dictId, IIdentification identification);

		/// <summary>
		/// Check whether the comment has traslations
		/// </summary>
		/// <param name="dictId">The dictId of the comment</param>
		/// <param name="identification">Identification of the place with the comment.</param>
		/// <returns>True if has translations, else false</returns>
		bool CommentHasTranslations(int dictId, IIdentification identification);

		#endregion


		#region IIdent

		/// <summary>
		/// Get the Ident (which contains includes all information about the identifier) in the common interface.
		/// </summary>
		/// <param name="refId">The id of an ident, could be get from the IIdent.RefId.</param>
		/// <returns>The ident interface.</returns>
		IIdent GetIdent(int refId);

		/// <summary>
		/// Test whether the core object can be insert as Operand.
		/// </summary>
		/// <param name="coreObject">The core object should be checked.</param>
		/// <param name="identification">Identification of the location of the core object.</param>
		/// <returns>true, the core object could be inserted;false, not insertable.</returns>
		bool CanInsertAsOperand(ICoreObject coreObject, IIdentification identification);

		/// <summary>
		/// Insert the core object as Operand
		/// </summary>
		/// <param name="coreObject">The core object should be insert.</param>
		/// <param name="uId">U-ID.</param>
		/// <param name="identification"></param>
		/// <param name="messageCell">Output messages.</param>
		/// <returns>The reference id, 0 for failed.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1602:EnumerationItemsShouldBeDocumented")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		int InsertOperand(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell);

		#endregion

		#region initialization

		/// <summary>
		/// Create the constant with the "common" initialization chain.
		/// </summary>
		/// <param name="valueString">The value as string.</param>
		/// <param name="initValue">The constant.</param>
		/// <returns>True if success, false if failed.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		[Obsolete("use InitValue(string valueString, OperandType expectedType, out IInitInfo initValue)")]
		bool InitValue(string valueString, out IInitInfo initValue);

		/// <summary>
		/// Create the constant and constrain it to the given type and isgnoreTypeQualifier
		/// </summary>
		/// <remarks>
		/// This method is the C# version of the GLOBALCrCreateConstant
		/// </remarks>
		/// <param name="valueString">The value as string.</param>
		/// <param name="expectedType">The type constrain it to.</param>
		/// <param name="initValue">The constant.</param>
		/// <param name="isgnoreTypeQualifier"></param>
		/// <returns>True if success, false if failed.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		bool InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier = false);

		/// <summary>
		/// Check the constant only the ExpectedType
		/// </summary>
		/// <param name="initInfo">Init info.</param>
		/// <param name="expectedType">Expected type.</param>
		/// <returns>True if success, false if failed.</returns>
		bool CheckConstant(IInitInfo initInfo, TypeClass expectedType);

		/// <summary>
		/// Check the constant only the Expected type and checks that the size of the constant
		/// is compatible the stringlength.
		/// </summary>
		/// <param name="initInfo">Init info.</param>
		/// <param name="expectedType">Expected type.</param>
		/// <param name="stringLength">String lenth for S7String/5, 0 for unkown.</param>
		/// <returns>True if success, false if failed.</returns>
		bool CheckConstant(IInitInfo initInfo, TypeClass expectedType, int stringLength);

		/// <summary>
		/// This CheckConstant overload has no doc comment of its own. Its parameter list is the
		/// next overload's plus int stringLength, and the overload above without uid documents
		/// stringLength, with 0 for unknown. In SuppressMessage for CA1062, MessageId gives the
		/// zero-based parameter position. So "4" here points at errorInfo, while the next overload
		/// is one parameter shorter and uses "3" for the same out parameter.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "4")]
		bool CheckConstant(int uid, IInitInfo initInfo, TypeClass expectedType, int stringLength, out ErrorInfo errorInfo);

		/// <summary>
		/// Check the constant only the Expected type and checks that the size of the constant
		/// is compatible the stringlength.
		/// </summary>
		/// <param name="uid">Uid for errorInfo.</param>
		/// <param name="initInfo">Init info.</param>
		/// <param name="expectedType">Expected type.</param>
		/// <param name="errorInfo">Error info.</param>
		/// <returns>True if success, false if failed.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
		bool CheckConstant(int uid, IInitInfo initInfo, TypeClass expectedType, out ErrorInfo errorInfo);

		/// <summary>
		/// Check the constant only the Expected types and checks that the size of the constant
		/// is compatible the stringlength.
		/// </summary>
		/// <param name="uid">Uid for errorInfo.</param>
		/// <param name="initInfo">Init info.</param>
		/// <param name="expectedTypeArray">Expected types.</param>
		/// <param name="checkTimeOnIECTimer">If set, IecTimer constant should has the TIME data type. Otherwise, TIME or S5TIME are allowed.</param>
		/// <param name="errorInfo">Error info.</param>
		/// <returns>True if success, false if failed.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "4")]
		bool CheckConstant(int uid, IInitInfo initInfo, TypeClass[] expectedTypeArray, bool checkTimeOnIECTimer, out ErrorInfo errorInfo);

		#endregion

		#region Operands

		/// <summary>
		/// Check whether the ident could be use here.
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="errorInfo">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo);

		/// <summary>
		/// Check whether optimized instructions are allowed at this place
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The instruction which should be checked.</param>
		/// <param name="errorInfo">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsInstructionIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo);

		/// <summary>
		/// Check whether optimized instructions are allowed at this place.
		/// with languages rules not with io-deviceerrorinfo output.  but the old checkisinstructionidentvalid used to do the compile and was never used from compile.
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The instruction which should be checked</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsInstructionIdentValid(int uid, IIdent ident, out List<ErrorInfo> errorInfoList);

		/// <summary>
		/// Check whether optimized instructions are allowed at this place.
		/// use languages rules not with io-deviceerrorinfomessagehandling.
		/// ouput warning and errors as  errorinfolist
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The instruction which should be checked.</param>
		/// <param name="convertToLanguage">checking is needed to determine whether optimized instructions can be used.</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsInstructionIdentValidCompile(int uid, IIdent ident, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList);

		/// <summary>
		/// Check whether the ident have been valid for the FLG.
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="displayName">The name of the ident to be displayed in case of error or warning.</param>
		/// <param name="gateException">GateException.</param>
		/// <param name="isAccessInstanceDB">allow also checking whether instance fields can be accessed from a specific DB.</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList);

		/// <summary>
		/// Check whether the ident have been valid for the FLG For languages rules not with welrator manager erroinfooutput
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="displayName">The name of the ident to be displayed in case of error or warning.</param>
		/// <param name="gateException">GateException.</param>
		/// <param name="convertToLanguage">checking is needed to determine whether optimized instructions can be used</param>
		/// <param name="isAccessInstanceDB">allow also checking whether instance fields can be accessed from a specific DB</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList);

		/// <summary>
		/// Check whether the ident have been valid with certain defined DateType combinations.
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="dataTypeConditionsList">Datatype Combinations</param>
		/// <param name="errorInfo">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValid(int uid, IIdent ident, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo);

		/// <summary>
		/// Check whether the ident have been valid for the FLG.
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="displayName">The name of the ident to be displayed in case of error or warning.</param>
		/// <param name="gateException">GateException.</param>
		/// <param name="isAccessInstanceDB">allow also checking whether instance fields can be accessed from a specific DB.</param>
		/// <param name="dataTypeConditionsList">Datatype Combinations</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList);

		/// <summary>
		/// Check whether the ident have been valid for the FLG For languages rules not with welrator manager erroinfooutput
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="displayName">The name of the ident to be displayed in case of error or warning.</param>
		/// <param name="gateException">GateException.</param>
		/// <param name="convertToLanguage">checking is needed to determine whether optimized instructions can be used</param>
		/// <param name="isAccessInstanceDB">allow also checking whether instance fields can be accessed from a specific DB</param>
		/// <param name="dataTypeConditionsList">Datatype Combinations</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList);

		/// <summary>
		/// Checks whether the ident has been valid for the BRIVOBEX For languages rules not with welrator manager erroinfooutput
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="errorInfo">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValidBRIVOBEX(int uid, IIdent ident, out ErrorInfo errorInfo);

		/// <summary>
		/// Check whether the ident have been valid for the STL.
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="isAccessInstanceDB">allow also checking whether instance fields can be accessed from a specific DB.</param>
		/// <param name="dataTypeConditionsList">Datatype Combinations</param>
		/// <param name="compileCheck">Checkint is needed before compiling without displayName</param>
		/// <param name="isCallParam">True if check is done for a call parameter in a call instruction.</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckIsIdentValidSTL(int uid, IIdent ident, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, bool compileCheck, bool isCallParam, out List<ErrorInfo> errorInfoList, out TokenProperty operandProperty);

		/// <summary>
		/// Check whether the ident is usable as index in variable index expression
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="gateException">The gate checking defined by the builder.</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <param name="highlightArray">The highlight of the index ident in term "[index]"</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckVariableIndex(int uid, IIdent ident, GateCheckExceptionRule gateException, out List<ErrorInfo> errorInfoList, out CharacterRange[] highlightArray);

		/// <summary>
		/// Check whether the ident is usable as index in variable index expression
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="ident">The ident should be checked.</param>
		/// <param name="gateException">The gate checking defined by the builder.</param>
		/// <param name="convertToLanguage">checking is needed to determine whether optimized instructions can be used</param>
		/// <param name="errorInfoList">Error info.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		bool CheckVariableIndexCompile(int uid, IIdent ident, GateCheckExceptionRule gateException, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList);

		/// <summary>
		/// Find the specific error id in the feedback container.
		/// </summary>
		/// <param name="errorInfoList">A list of errorInfo.</param>
		/// <param name="helpId">The help id for search.</param>
		/// <returns>True for found, false for not found.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
		bool FindHelpId(List<ErrorInfo> errorInfoList, string helpId);

		/// <summary>
		/// Find the specific error id in the feedback container.
		/// </summary>
		/// <param name="errorInfoList">A list of errorInfo.</param>
		/// <param name="feedbackNumber">The help number for search.</param>
		/// <returns>True for found, false for not found.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		bool FindHelpId(List<ErrorInfo> errorInfoList, int feedbackNumber);

		#endregion

		/// <summary>
		/// This method creates a list of types that are consistent with a given set of data type conditons.
		/// <remarks>
		/// Only addresses are checked for array universality.
		/// </remarks>
		/// </summary>
		/// <param name="dataTypeConditionsList">List of datatype conditions</param>
		/// <returns>An array of Types</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		ISplSwType[] GetTypesForVariant(IList<DataTypeConditions> dataTypeConditionsList);


		/// <summary>
		/// Create types for move operation
		/// <remarks>
		/// Within FLG move, no safe types are allowed.
		/// Within other languages, safe types are allowed.
		/// </remarks>
		/// </summary>
		/// <param name="gateException">GateException for check existence of target type.</param>
		/// <param name="pinDir">Input parameter for check existence of target type</param>
		/// <returns>All types, which can be accepted.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow")]
		ISplSwType[] GetTypesForMove(GateCheckExceptionRule gateException, Siemens.Welrator.Lang.FLDiagram.PinDirection pinDir);


		/// <summary>
		/// Create types for Any operand
		/// </summary>
		/// <param name="expectedType">The expected TypeClass we need.</param>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		ISplSwType[] GetTypesForAny(TypeClass expectedType);

		/// <summary>
		/// Creates types for parameter
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		ISplSwType[] GetTypesForParameter();

		/// <summary>
		/// Creates an ident from an operand str.
		/// </summary>
		/// <param name="operandString">The operand (string), e.g. I0.1</param>
		/// <param name="xRefLocation">If not null the method is called for axref</param>
		/// <returns></returns>
		IIdent Operand(string operandString, CrossRefLocation? xRefLocation = null);

		/// <summary>
		/// Checks the ident
		/// </summary>
		/// <param name="ident">The ident to be checked</param>
		/// <returns></returns>
		Automation.Basics.DataBinding.IErrorInfo CheckIdent(IIdent ident);
	}
}
