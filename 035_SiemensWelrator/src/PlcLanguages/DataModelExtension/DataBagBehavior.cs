using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// Describes how a data bag handles its data.
	/// </summary>
	[PublicUse]
	[Flags]
	public enum DataBagBehavior : ulong
	{
		/// <summary>
		/// No special behavior.
		/// </summary>
		None = 0x0000000000000000,

		/// <summary>
		/// The data is downloaded.
		/// </summary>
		DownloadData = 0x0000000000000001,

		/// <summary>
		/// The core texts are downloaded.
		/// </summary>
		DownloadCoreText = 0x0000000000000002,

		/// <summary>
		/// The core texts are downloaded for all cultures.
		/// </summary>
		DownloadCoreTextForAllCultures = 0x0000000000000004,

		/// <summary>
		/// The data bag is unsupported if the client is missing.
		/// </summary>
		UnsupportedIfClientMissing = 0x8000000000000000,
		// Members the PLC languages name that this copy lacked (values follow the last one; the two the data bags test as
		// bits have free bits of their own).
		MLC = 9223372036854775809,
		NonSemanticObjectData = 0x10,
		Reduced = 0x20,
		MustBeIncluded = 8,
	}
}
