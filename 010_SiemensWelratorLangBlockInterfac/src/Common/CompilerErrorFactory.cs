/*
 * Builds CompilerMessage objects for block-interface checks and tags each with the column it
 * refers to: Designation for name syntax, Type for type and compile-state errors, Value for
 * initial-value errors. The type and value helpers go through CreateTypeError and
 * CreateValueError, which set that column after construction. Internal errors instead carry a
 * numeric code and a service id.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
		static class CompilerErrorFactory
		{
				public static CompilerMessage CreateNameCharNotAllowedError()
				{
						return new CompilerMessage("MsgNameSyntax") { ColumnId = MemberProperty.Designation };
				}

				public static CompilerMessage CreateEmptyStructError(bool hidden = false)
				{
						// An empty container counts as a type error; the hidden flag is copied as
						// given and defaults to false.
						var msg = CreateTypeError("MsgTypeContainerEmpty");
						msg.Hidden = hidden;
						return msg;
				}

				public static CompilerMessage CreateNotCompiledError(IDeclaration declaration)
				{
						// Declarations of class F_SLib_depent_type get the Udt variant of the
						// message id, all others the generic one; the declaration name is the only
						// message parameter.
						var errorId = declaration.BlockType == BlockClass.F_SLib_depent_type ? "MsgUdtMustBeCompiled" : "MsgMustBeCompiled";
						var msg = CreateTypeError(errorId, declaration.Name);
						return msg;
				}

				public static CompilerMessage CreateNotCompiledError(IExternalType externalType)
				{
						// Same choice as the declaration overload, made from the external type's
						// BlockClass.
						var errorId = externalType.BlockClass == BlockClass.F_SLib_depent_type ? "MsgUdtMustBeCompiled" : "MsgMustBeCompiled";
						var msg = CreateTypeError(errorId, externalType.Name);
						return msg;
				}

				public static CompilerMessage CreateOffsetsMissingError(IDeclaration decl)
				{
						var errorId = decl.BlockType == BlockClass.F_SLib_depent_type ? "MsgUdtMissingOffsets" : "MsgMissingOffsets";
						var msg = CreateTypeError(errorId, decl.Name);
						return msg;
				}

				public static CompilerMessage CreateTypeError(string messageID, params object[] parameters)
				{
						var m = new CompilerMessage(messageID, parameters);
						m.ColumnId = MemberProperty.Type;
						return m;
				}

				public static CompilerMessage CreateInternalError(InternalErrorCodes errorCode)
				{
						// The code is shown as "BI: " followed by the enum's integer value, so a
						// member with value 7 gives "BI: 7"; ServiceId is set to
						// FeedbackBlocklogic.
						var errorCodeString = "BI: " + ((int) errorCode).ToString();
						return new CompilerMessage("BL_INT_ERROR", errorCodeString) { ServiceId = "FeedbackBlocklogic" };
				}

				public static CompilerMessage CreateValueError(string errorId, params string[] parameters)
				{
						var m = new CompilerMessage(errorId, parameters);
						m.ColumnId = MemberProperty.Value;
						return m;
				}
				public static CompilerMessage CreateInitialConstantNotFoundError()
				{
						return CreateValueError("MsgInitialConstantNotFound");
				}

				public static CompilerMessage CreateInitialSyntaxError(string value)
				{
						return CreateValueError("MsgInitialSyntax", value);
				}

				public static CompilerMessage CreateInitialConstantTypeMismatchError(string type)
				{
						return CreateValueError("MsgInitialConstantTypeMismatch", type);
				}

				public static CompilerMessage CreateInitialConstantNotSupportedByClientError()
				{
						return CreateValueError("MsgInitialConstantNotSupportedByClient");
				}
		}
}
