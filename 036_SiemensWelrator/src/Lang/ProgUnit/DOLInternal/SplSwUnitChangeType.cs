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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		AccessQualifier = 4097,
		CodeAffected = 4098,
		ElementCreated = 4099,
		LocalAccessList = 4100,
		LocalName = 4101,
		MasterCopyChanged = 4102,
		Name = 4103,
		Namespace = 4104,
		ProgressionInformation = 4105,
		StatementsCode = 4106,
		TypeReferencesChanged = 4107,
		UnitAccessible = 4108,
		Write = 4109,
	}
}
