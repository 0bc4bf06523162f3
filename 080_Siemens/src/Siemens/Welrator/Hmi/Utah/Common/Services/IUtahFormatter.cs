using System.Collections;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Puts objects of a project into a data object for the clipboard or a drag: the root objects
	/// given, with what they need, written as a small project of their own.
	/// </summary>
	public interface IUtahFormatter
	{
		/// <summary>The data object that is filled; SetBaseData sets the one to fill.</summary>
		IDataObject DataObject { get; }

		/// <summary>How deep the copy goes (a flat copy leaves the referenced objects out).</summary>
		CopyModes CopyMode { get; set; }

		void SetBaseData(IDataObject dataObject);

		/// <summary>Empties the formatter: no root objects, and a new data object to fill.</summary>
		void Clear();

		void AddRootObject(IHmiObject hmiObject);

		void AddRootObject(HmiObjectHandle handle);

		/// <summary>Adds the objects (objects or handles); false where they can't be copied.</summary>
		bool AddRootObjects(IList rootObjects);

		/// <summary>Writes the added objects into the data object as a small project.</summary>
		void RenderMiniProject();

		bool CopyToClipboard();

		/// <summary>Puts the data object on the clipboard for the command (e.g. copy or cut).</summary>
		bool CopyToClipboard(string commandId);

		/// <summary>The merger of the formatter's data into the context.</summary>
		IProjectMerger GetProjectMerger(IContext context);
	}
}
