using System;
using System.Collections;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Takes the objects of a data object (the clipboard's or a drag's) and merges them into the
	/// project of its context: the root objects are read, given a parent, checked and pasted.
	/// </summary>
	public interface IProjectMerger
	{
		/// <summary>The data object whose objects are merged.</summary>
		IDataObject DataObject { get; set; }

		/// <summary>Whether the data object holds objects of the project.</summary>
		bool HasHmiObjects { get; }

		/// <summary>Takes the current clipboard's data object as the data to merge.</summary>
		void AttachToClipboard();

		/// <summary>Whether the data comes from another project than the context's.</summary>
		bool IsDifferentTargetProject();

		/// <summary>The root objects' infos (RootObjectInfo), in the order of the data.</summary>
		IList GetRootObjectInfos();

		/// <summary>The root objects' infos whose source objects still stand in their project.</summary>
		IList GetRootObjectInfosNotDeleted();

		/// <summary>The handles (HmiObjectHandle) of all root objects.</summary>
		IList GetRootObjects();

		/// <summary>The handles of the root objects of the type; null gives all.</summary>
		IList GetRootObjects(Type hmiType);

		/// <summary>Sets the parent the root objects (infos or handles) are pasted under.</summary>
		void SetParent(IList rootObjects, HmiObjectHandle parent);

		void SetParent(HmiObjectHandle rootObject, HmiObjectHandle parent);

		/// <summary>Pastes the root objects under their parents; the list holds as many entries as were given.</summary>
		IList PasteObjects(IList rootObjects);

		HmiObjectHandle PasteObject(HmiObjectHandle rootObject);

		/// <summary>Whether and how the root objects can be pasted into the property of the target (null: as children).</summary>
		CanPasteResults CanPasteObjects(HmiObjectHandle target, string propertyName, IList rootObjectInfos);

		IList PasteObjects(HmiObjectHandle target, string propertyName, IList rootObjectInfos, CanPasteResults canPasteResults);

		IList PasteObjects(HmiObjectHandle target, string propertyName, IList rootObjectInfos, CanPasteResults canPasteResults, bool pasteChildren);

		/// <summary>Whether the root objects can replace the target.</summary>
		CanReplaceResults CanReplaceObjects(HmiObjectHandle target, IList rootObjectInfos);

		/// <summary>Replaces the target by the root objects; the callback lets the user choose what is replaced.</summary>
		IList ReplaceObjects(HmiObjectHandle target, IList rootObjects, CanReplaceResults canReplaceResults, bool showSelection, ReplacementSelectionCallback selectionCallback);
	}
}
