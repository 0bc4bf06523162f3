using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The texts chosen for an export or import: for each text manager, the filters that select its
	/// texts.
	/// </summary>
	public interface ITextExportImportCollection
	{
		/// <summary>The number of entries (a manager with its filters).</summary>
		int Count { get; }

		void AddToCollection(IMemberSelectorFilter[] filters, IHmiObjects textManager);
	}
}
