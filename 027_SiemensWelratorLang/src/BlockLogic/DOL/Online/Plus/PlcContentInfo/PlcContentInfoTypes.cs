/*
 * Plain data holders: a record with a numeric key, three text properties and a sequence of
 * fingerprint infos, plus a subclass adding one string.
 */
using System.Collections.Generic;
using PlcInternal = Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo {
	internal class Document {
		public uint Key { get; set; }
		public string DocumentName { get; set; }
		public string UnitName { get; set; }
		public string Path { get; set; }
		/// <summary>
		/// The sequence may be lazy, so reading it twice can evaluate it twice.
		/// </summary>
		public IEnumerable<PlcInternal.IFingerprintInfo> FingerprintInfos { get; set; }
	}

	/// <summary>
	/// Inherits every base property and adds only the library type text.
	/// </summary>
	internal class UserLibraryDocument : Document {
		public string UserLibraryTypeInfo { get; set; }
	}
}
