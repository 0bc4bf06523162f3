using System;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Flags that can be combined when one edit changes several aspects at the same time.
	/// </summary>
	[Flags]
	public enum SplSwUnitChangeType
	{
		None = 0x000000,
		ReferencesChanged = 0x00001,
		CodeElementUnitChanged = 0x00002,
		CodeElementAccessQualifierChanged = 0x00004,
		UnitAuthorChanged = 0x000008,
		UnitCommentChanged = 0x000010,
		UnitNameChanged = 0x000020,
		ReferenceTargetNameChanged = 0x00040,
		CodeElementMoveAcrossUnits = 0x000080,
		CodeElementPublishedTagTableProgramInterfaceFingerprintChanged = 0x000100,
		CodeElementCreated = 0x000200,
		UnitCreated = 0x000400,
		UnitNamespaceChanged = 0x000800,
		UnitDeleted = 0x001000,
		// Members the PLC languages name that this copy lacked: the changes above under the names the ident manager's
		// and the make's subscriptions give them (their handlers and keys name the change); the others follow the last one; the two the
		// consistency info subscribes to together as one mask have bits of their own.
		AccessQualifier = CodeElementAccessQualifierChanged,
		CodeAffected = ReferencesChanged,
		ElementCreated = CodeElementCreated,
		LocalAccessList = 0x002000,
		LocalName = 0x004000,
		MasterCopyChanged = 4102,
		Name = UnitNameChanged,
		Namespace = UnitNamespaceChanged,
		ProgressionInformation = 4105,
		StatementsCode = CodeElementUnitChanged,
		TypeReferencesChanged = 4107,
		UnitAccessible = 4108,
		Write = 4109,
	}
}
