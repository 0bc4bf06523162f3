/*
 * Declares the storage contracts. IStorageConverter translates between a stored class and its
 * interface type and can create a fresh interface instance. IStorage loads, stores, creates and
 * removes one value and reports whether one exists. IStorageTransferStorage exports and imports
 * each storage kind of an IFBlock as byte arrays.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common
{
	public interface IStorageConverter<TInterface, TClass>
	{
		TInterface Convert(TClass instance);
		TClass Convert(TInterface instance);
		TInterface CreateNew();
	}

	public interface IStorageTransferStorage
	{
		/// <summary>
		/// Every export returns a Lazy&lt;byte[]&gt; and every matching import returns a
		/// Lazy&lt;bool&gt;, so callers read the data or the success flag through Value. The same
		/// pair repeats for each storage kind below.
		/// </summary>
		Lazy<byte[]> BeginExportGlobalTreeStorage(IFBlock fBlock);
		Lazy<bool> BeginImportGlobalTreeStorage(byte[] data, IFBlock fBlock);

		Lazy<byte[]> BeginExportOldBlockNameLookupTable(IFBlock fBlock);
		Lazy<bool> BeginImportOldBlockNameLookupTable(byte[] data, IFBlock fBlock);

		Lazy<byte[]> BeginExportOldOriginalBlockNameLookupTable(IFBlock fBlock);
		Lazy<bool> BeginImportOldOriginalBlockNameLookupTable(byte[] data, IFBlock fBlock);

		Lazy<byte[]> BeginExportPlainTreeStorage(IFBlock fBlock);
		Lazy<bool> BeginImportPlainTreeStorage(byte[] data, IFBlock fBlock);

		Lazy<byte[]> BeginExportFunctionalSignatureStorage(IFBlock fBlock);
		Lazy<bool> BeginImportFunctionalSignatureStorage(byte[] data, IFBlock fBlock);

		Lazy<byte[]> BeginExportFunctionalSignatureCompensationStorage(IFBlock fBlock);
		Lazy<bool> BeginImportFunctionalSignatureCompensationStorage(byte[] data, IFBlock fBlock);

		Lazy<byte[]> BeginExportCodedTreeStorage(IFBlock fBlock);
		Lazy<bool> BeginImportCodedTreeStorage(byte[] data, IFBlock fBlock);

		Lazy<byte[]> BeginExportCompilerBlockVersion(IFBlock fBlock);
		Lazy<bool> BeginImportCompilerBlockVersion(byte[] data, IFBlock fBlock);
		
		/// <summary>
		/// Returns a bool, and receives the F-modules keyed by a uint.
		/// </summary>
		bool PatchStorageIfNeccessaryFor(IFBlock fBlock, System.Collections.Generic.IDictionary<uint,IFModule> fModules);
	}

	public interface IStorage<TInterface>
	{
		TInterface Load();
		/// <summary>
		/// Returns the loaded value wrapped in a Lazy, read through Value, unlike Load, which
		/// returns it directly.
		/// </summary>
		Lazy<TInterface> LoadLazyInBackground();
		void Store(TInterface obj);
		TInterface CreateNew();
		void Remove();
		bool Has { get; }
	}
}
