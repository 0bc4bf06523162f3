/*
 * Describes how an exchange reports its outcome. IDoneResultEOM carries an error flag, the logged
 * errors and the change log; each IErrorInfoEOM names an error kind, the kind of element at fault
 * and extended details. The extended details point at the wire, part or reference by nullable UId
 * and add connection name, template name and type, and the ident factory result.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result
{
	internal enum ErrorKindEOM
	{
		/// <summary>
		/// None sits at zero, so it is also the value of an ErrorKindEOM field that was never set.
		/// </summary>
		None,
		Undef,
		RequestedConnectionDoesNotExistAtPart,
		PartDoesNotExist,
		ReferenceDoesNotExist,
		WireDoesNotExist,
		DuplicatedUId,
		ConnectionConnectedMultipleTimes,
		AutomodeSetForTemplateTypeButNotSupported,
		TemplateVariableValueDefinedMoreThanOnce,
		TemplateVariableValueMissing,
		TemplateVariableValueForNotExistingVariable,
		TemplateVariableValueIsInvalid,
		ReferenceCanNotBeUsedInWire,
		UnconnectedConnection,
		DefinedButUnusedReference,
		InstructionIdentCanNotBeUsedAtLREF,
		IdentCreationError,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		FalseIdentCon = 18,
		FalseNameCon = 19,
		MoreThanOneConnection = 20,
		NotConnectedConnection = 21,
		NotExistingConnection = 22,
		NotExistingPart = 23,
		NotMatchingConnectionTypes = 24,
		NotSupportedAutomaticTyped = 25,
		NotSupportedIdentCon = 26,
		UnusedReferenceDefinition = 27,
		WrongConnectionNameOrType = 28,
	}

	internal enum ElementTypeEOM
	{
		Net,
		Part,
		Wire,
		Reference
	}

	internal interface IExtendedErrorInfoEOM
	{
		int? WireUId { get; }
		int? PartUId { get; }
		int? ReferenceUId { get; }
		string ConnectionName { get; }
		string TemplateName { get; }
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType? TemplateType { get; }
		/// <summary>
		/// The only settable member in these contracts, so the ident factory result can be attached
		/// after the error info object exists.
		/// </summary>
		IIdentFactoryResult IdentFactoryResult { get; set; }
	}

	internal interface IErrorInfoEOM
	{
		ErrorKindEOM ErrorKind { get; }
		ElementTypeEOM ElementType { get; }
		IExtendedErrorInfoEOM ExtendedErrorInfo { get; }
	}

	internal interface IDoneResultEOM
	{
		bool Error { get; }
		System.Collections.Generic.IEnumerable<IErrorInfoEOM> GetLoggedErrors();
		IChangeLogEOM ChangeLog { get; }
	}
}
