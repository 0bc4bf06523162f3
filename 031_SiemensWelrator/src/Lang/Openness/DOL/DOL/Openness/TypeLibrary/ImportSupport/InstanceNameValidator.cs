/*
 * Decides whether the instance named inside an import file may be placed in a target folder.
 * IsInstanceNameAllowed parses the file for that name. For an NVT file it asks a helper about an
 * existing document. For block and data-type folders it climbs to the root folder of that kind and
 * searches it and its matching subfolders by name. The answer is true only when no element of that
 * name is found.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Globalization;
using System.IO;

namespace Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.ImportSupport
{
	internal class InstanceNameValidator : InstanceNameValidatorBase
	{
		internal InstanceNameValidator(IImportParser importParser, string importFileName): base(importParser, importFileName)
		{
			// The base stores whatever parser it is given, so a null one is rejected here, before
			// any parse call, and reported as an unsupported extension.
			if (m_ImportParser == null)
			{
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_Feedback_UnsupportedFileExtension");
			}
		}

		public override bool IsInstanceNameAllowed(IBrowsable targetEnvironment)
		{
			var isInstanceNameAllowed = false;
			var coreObject = targetEnvironment as ICoreObject;
			if (coreObject == null)
			{
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_Feedback_InvalidTargetEnvironment");
			}

			string instanceName = m_ImportParser.Parse(m_ImportedFileFullName);
			if (string.IsNullOrEmpty(instanceName))
			{
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_Feedback_InvalidInstanceName");
			}

			// The extension is lowered first, so "Pump.NVT" and "pump.nvt" both take this branch
			// and skip the folder search.
			if(Path.GetExtension(m_ImportedFileFullName).ToLower(CultureInfo.CurrentCulture) == ".nvt")
			{
				// Allowed only when the helper finds no NVT document of this name; the found
				// document is discarded.
				return !OpnsStaticHelper2.CheckNvtDocumentExistsInTia(coreObject, instanceName, out SplDocument splDocument);
			}

			// A subfolder target is searched from its root folder, so a name used anywhere in that
			// folder tree counts as taken; any other subtype leaves the result false.
			switch (coreObject.GetCoreAttributes().Subtype)
			{
				case "ProgramBlocksFolder":
				case "ProgramBlocksFolder.Subfolder":
					isInstanceNameAllowed = DoesInstanceExistWithSameName(coreObject, "ProgramBlocksFolder", instanceName);
					break;

				case "ControllerDataTypeFolder":
				case "ControllerDataTypeFolder.Subfolder":
					isInstanceNameAllowed = DoesInstanceExistWithSameName(coreObject, "ControllerDataTypeFolder", instanceName);
					break;
			}

			return isInstanceNameAllowed;
		}

		/// <summary>
		/// Returns true when no element named instanceName exists under the root folder of
		/// parentSubType, false when one does or no root is found.
		/// </summary>
		private bool DoesInstanceExistWithSameName(ICoreObject childCoreObject, string parentSubType, string instanceName)
		{
			var rootParent = GetRootParentCoreObject(childCoreObject, parentSubType);

			if (rootParent == null)
			{
				return false;
			}

			var coreObject = SearchInstance(rootParent, parentSubType, instanceName);
			return coreObject == null;
		}

		private ICoreObject GetRootParentCoreObject(ICoreObject childCoreObject, string parentSubType)
		{
			ICoreObject rootParent = null;

			// Climbs parent by parent until the wanted subtype is reached; an object already of
			// that subtype is returned unchanged.
			while (parentSubType != childCoreObject.GetCoreAttributes().Subtype)
			{
				childCoreObject = childCoreObject.GetParent();
			}

			rootParent = childCoreObject;
			return rootParent;
		}

		private ICoreObject SearchInstance(ICoreObject parent, string parentSubType, string instanceName)
		{
			if (parent == null)
			{
				return null;
			}

			// Direct children are checked first, so a match at this level wins over deeper
			// subfolders.
			var coreObject = parent.FindByName(FolderData.AggregatedElements, instanceName);

			if (coreObject != null)
			{
				return coreObject;
			}

			var subCoreObjectCollection = parent.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.ReturnUnrealizedObjects);
			foreach (var obj in subCoreObjectCollection)
			{
				var subCoreObject = obj as ICoreObject;

				// Only same-kind subfolders are entered, unrealized ones included; the search is
				// depth-first and stops at the first hit.
				if (IsOfFolderType(subCoreObject, parentSubType))
				{
					coreObject = SearchInstance(subCoreObject, parentSubType, instanceName);

					if (coreObject != null)
					{
						break;
					}
				}
			}

			return coreObject;
		}

		private bool IsOfFolderType(ICoreObject coreObject, string parentSubType)
		{
			var isOfFolderType = false;
			var browsable = coreObject as IBrowsable;

			if (browsable == null)
			{
				return false;
			}

			var browsableTypeInfo = browsable.GetBrowsableType();

			switch (parentSubType)
			{
				case "ProgramBlocksFolder":
					isOfFolderType = (browsableTypeInfo.TypeName == "Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder.Subfolder");
					break;

				case "ControllerDataTypeFolder":
					isOfFolderType = (browsableTypeInfo.TypeName == "Siemens.Automation.DomainModel.FolderData.ControllerDataTypeFolder.Subfolder");
					break;
			}
			return isOfFolderType;
		}
	}
}
