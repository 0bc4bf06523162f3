using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The texts chosen for an export or import: for each text manager, the filters that select its
	/// texts. Enumerating it gives a <see cref="TextExportImportData"/> an entry.
	/// </summary>
	public interface ITextExportImportCollection : IEnumerable
	{
		/// <summary>The number of entries (a manager with its filters).</summary>
		int Count { get; }

		void AddToCollection(IMemberSelectorFilter[] filters, IHmiObjects textManager);
	}
}
