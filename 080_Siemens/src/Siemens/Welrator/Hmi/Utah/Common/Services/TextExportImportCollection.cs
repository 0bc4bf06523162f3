using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>The texts chosen for an export or import, as managers and the filters on their texts.</summary>
	public class TextExportImportCollection : ITextExportImportCollection
	{
		private readonly List<TextExportImportData> entries = new List<TextExportImportData>();

		public int Count
		{
			get { return this.entries.Count; }
		}

		public void AddToCollection(IMemberSelectorFilter[] filters, IHmiObjects textManager)
		{
			this.entries.Add(new TextExportImportData(textManager, filters));
		}

		public IEnumerator GetEnumerator()
		{
			return this.entries.GetEnumerator();
		}
	}
}
