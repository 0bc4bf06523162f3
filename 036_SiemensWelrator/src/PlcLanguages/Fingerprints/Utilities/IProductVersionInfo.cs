namespace Siemens.Welrator.PlcLanguages.Fingerprints.Utilities
{
	using System;

	/// <summary>
	/// Provides service for product version handling.
	/// </summary>
	public interface IProductVersionInfo
	{
		/// <summary>
		/// Retrieves the product version from the originating assembly.
		/// </summary>
		Version ProductVersion { get; }

		/// <summary>
		/// Retrieves the Changeset number from the originating assembly.
		/// </summary>
		ulong ChangesetNo { get; }
	}
}
