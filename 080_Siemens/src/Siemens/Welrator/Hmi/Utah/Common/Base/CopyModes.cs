using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How far a copy reaches: flat, with contained objects, as a clone, for export or migration.
	/// </summary>
	[Flags]
	public enum CopyModes
	{
		Copy = 1,
		Flat = 2,
		Clone = 4,
		ContainingObj = 8,
		CopySpecial = 16,
		DeltaExportImport = 32,
		ForceReference = 64,
		LegacyBinary = 128,
		MigrationCheck = 256,
		MigrationTestCheck = 512,
		ProjClone = 1024,
		SharedTags = 2048
	}
}
