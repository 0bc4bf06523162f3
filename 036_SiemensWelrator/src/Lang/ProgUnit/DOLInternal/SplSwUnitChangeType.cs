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
		UnitDeleted = 0x001000
	}
}
