using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The clipboard and drag-and-drop service of a context: it hands out the formatters that put
	/// objects into data objects and the mergers that take them out again, and keeps the merger
	/// plug-ins that handle data of other parts.
	/// </summary>
	public interface IFormatterService
	{
		IUtahFormatter GetFormatter(IContext context);

		/// <summary>A formatter for the copy that the command starts (e.g. copy or flat copy).</summary>
		IUtahFormatter GetFormatter(IContext context, string commandId);

		/// <summary>The merger of the clipboard's data into the context.</summary>
		IProjectMerger GetProjectMerger(IContext context);

		IProjectMerger GetProjectMerger(IContext context, IDataObject dataObject);

		IDataObject CreateDataObject();

		IDataObject GetClipboardData();

		/// <summary>Puts the data on the clipboard; with copy set it stays there after the program ends.</summary>
		void SetClipboardData(IDataObject dataObject, bool copy, string commandId);

		void RegisterMergerPlugin(IMergerPlugin plugin);

		void UnregisterMergerPlugin(IMergerPlugin plugin);
	}
}
