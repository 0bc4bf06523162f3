using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>One entry of the texts chosen for an export or import: a text manager and the filters that select its texts.</summary>
	public class TextExportImportData
	{
		public TextExportImportData(IHmiObjects textExportImportManager, IMemberSelectorFilter[] filters)
		{
			this.TextExportImportManager = textExportImportManager;
			this.Filters = filters;
		}

		public IHmiObjects TextExportImportManager { get; }

		public IMemberSelectorFilter[] Filters { get; }
	}
}
