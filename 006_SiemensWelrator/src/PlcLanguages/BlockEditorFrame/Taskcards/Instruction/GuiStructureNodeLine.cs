using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Telemetry.DOL;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Properties;
using Siemens.Automation.Archiving;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
	internal sealed class GuiStructureNodeLine : GuiNodeLine, IGuiStructureNode
	{
		public GuiNodeLine[] ChildNodes { get; private set; }

		public GuiStructureNodeLine(InstructionLogic logic, IGuiStructureNode element)
			: this(logic, element, null)
		{
		}

		public GuiStructureNodeLine(InstructionLogic logic, IGuiStructureNode element, GuiNodeLine parent)
			: base(logic, element, parent)
		{
			// Assigned before InitializeVersions and FilterElements, which both read it. It is
			// still null while the base constructor runs, which is why FilterElements returns
			// early when it is null.
			StructureNode = element;
			if (element.StructureType == LCSStructureTypes.Folder)
			{
				InitializeVersions();
				if (LibGuid != null)
				{
					logic.RegisterNotification(this); // interested in notifications
				}
				FilterElements();
			}
		}

		protected override IGuiNode Node
		{
			get { return StructureNode; }
		}

		public override void SetVersion(string version)
		{
			// Returning on an equal version keeps repeated storage notifications from disposing
			// and rebuilding all child rows.
			if (SelectedVersion != version)
			{
				base.SetVersion(version);
				FilterElements();
				OnVersionChanged();
			}
		}

		public override void SelectVersion(string version)
		{
			// SelectedVersion is not changed here. It follows through SetVersion when the
			// storage-change notification for this library arrives.
			if (!string.IsNullOrEmpty(LibGuid) && !IsExtraVersion(version) && !VersionIsLocked)
			{
				UpdateLibraryVersion.InvokeForLibrary(Logic, StructureNode.GetDisplayString().ToString(), LibGuid, version); // updates version automatically
			}
		}

		protected override void OnLibraryVersionServiceStorageChanged(LVSStorageChangedEventArgs e)
		{
			if (e.StorageKind == StorageChangedKind.Storage && !string.IsNullOrEmpty(LibGuid))
			{
				var libGuid = LibGuid.ToUpperInvariant();
				if (e.GuidList.Contains(new Guid(libGuid)))
				{
					// version of a library (containing element type) has changed!
					var libraryVersionInternal = Logic.LibraryVersionService;
					var version = libraryVersionInternal.GetVisualizationLibDisplayVersionByLibGuid(Logic.ControllerTarget, new Guid(LibGuid));

					// A stored version that is not among this folder's installed versions is
					// marked as extra so it can still be shown.
					if (!m_InstalledLibraryVersions.Contains(version))
					{
						version = MakeExtraVersion(version);
					}
					SetVersion(version);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (ChildNodes != null)
				{
					foreach (var gnl in ChildNodes)
					{
						gnl.Dispose();
					}
					// Cleared so that a second Dispose does not dispose the rows again, and
					// enumeration then yields nothing.
					ChildNodes = null;
				}
				if (!string.IsNullOrEmpty(LibGuid))
				{
					Logic.DeregisterNotification(this); // not interested in notifications anymore
				}
			}

			base.Dispose(disposing);
		}

		public override IEnumerator<GuiNodeLine> GetEnumerator()
		{
			return
				ChildNodes != null
				? ChildNodes.AsEnumerable().GetEnumerator()
				: Enumerable.Empty<GuiNodeLine>().GetEnumerator();
		}

		private void InitializeVersions()
		{
			IList<IGuiElementNode> containedElements = CollectElements(this.StructureNode.Children);

			// is there any element that has a version or library guid?
			// cannot use LibMetaData here as the LibVersions must reflect only the versions of the elemes that are contained in THIS folder
			// and not ANY element in the library
			if (containedElements.Count == 0)
			{
				// LibGuid stays null, so the folder gets no versions and no notification
				// registration.
				return;
			}

			foreach (var element in containedElements)
			{

				if (!string.IsNullOrEmpty(element.Version))
				{
					// Stored in upper case so the string comparison below ignores case.
					var thisLibguid = element.LibGUID.ToString().ToUpperInvariant();
					if (LibGuid == null)
					{
						LibGuid = thisLibguid;
					}
					else
					{
						if (thisLibguid != LibGuid)
						{
							// The folder keeps the first library guid found; a mismatch is only
							// logged.
							s_Log.Error($"InitializeVersions - Error in LibraryXML: Trying to add element with LibGuid '{thisLibguid}' to folder with LibGuid '{LibGuid}'");
						}
					}
				}
			}

			// express and save the versions of all installed libraries
			var libraryVersionInternal = Logic.LibraryVersionService;

			if (!string.IsNullOrEmpty(LibGuid))
			{
				// write all installed library versions into array
				// and intersect it with the library versions contained in at least one element of this folder
				m_InstalledLibraryVersions =
					libraryVersionInternal.GetInstalledLibraryVersions(new Guid(LibGuid))
						.Intersect(containedElements.SelectMany(x => x.LibraryVersions))
						.ToArray();

				foreach (string version in m_InstalledLibraryVersions)
				{
					AddVersion(version);
				}

				// check if the current version is installed or has to be marked as additional version.
				var currentVersion = Logic.LibraryVersionService.GetVisualizationLibDisplayVersionByLibGuid(Logic.ControllerTarget,
					new Guid(LibGuid));
				if (!m_InstalledLibraryVersions.Contains(currentVersion))
				{
					currentVersion = GuiNodeLine.MakeExtraVersion(currentVersion);
				}

				// Calls the base method on purpose. The override would rebuild the rows and raise
				// OnVersionChanged, but the constructor calls FilterElements right after this
				// anyway.
				base.SetVersion(currentVersion);

				// When locked, SelectVersion does nothing.
				VersionIsLocked = !libraryVersionInternal.VersionStorageIsAllowed(Logic.ControllerTarget);
			}
		}

		public void FilterElements()
		{
			if (this.StructureNode == null)
            {
				return;
            }

			// Old rows are disposed before the rebuild so none stay alive after replacement.
			if (ChildNodes != null)
			{
				// if folder was already initialized, first dispose all lines
				foreach (var gnl in ChildNodes)
				{
					gnl.Dispose();
				}
				ChildNodes = null;
			}

			ChildNodes = CreateLinesFromNodes(this.StructureNode.Children);

			CheckElementVersions();
		}

		private GuiNodeLine[] CreateLinesFromNodes(IGuiNode[] nodes)
		{
			List<GuiNodeLine> children = new List<GuiNodeLine>();

			Dictionary<string, GuiElementNodeLine> elementsDict = new Dictionary<string, GuiElementNodeLine>();

			for (int i = 0; i < nodes.Length; i++)
			{
				// process sub-folder
				if (nodes[i] is IGuiStructureNode)
				{
					IGuiStructureNode structureNode = nodes[i] as IGuiStructureNode;
					if (structureNode.StructureType == LCSStructureTypes.Folder)
					{
						// The nested folder builds and filters its own rows in its constructor.
						children.Add(new GuiStructureNodeLine(this.Logic, structureNode, this));  // nested Folder, do not call FilterElements() on it. It will filter its elements itself.
					}
					else
					{
						// A structure node that is not a Folder is flattened. Its header row is
						// followed by its rows as siblings, and it is dropped entirely when it
						// yields no rows.
						var fillers = this.CreateLinesFromNodes(structureNode.Children);
						if (fillers != null && fillers.Length > 0)          // library folder
						{
							children.Add(new GuiStructureNodeLine(this.Logic, structureNode, this));
							children.AddRange(fillers);
						}
					}
				}

				// process element
				else if (nodes[i] is IGuiElementNode)
				{
					IGuiElementNode guiNode = nodes[i] as IGuiElementNode;

					// NOTE: In general only one version per element is displayed in unique version mode (SelectedVersion is set).
					//		 In the normal version mode we might have multiple copies of an element, as it might be available in more than one library version.
					bool displaySelectedElement = true;
					// Elements without library versions are always shown. The others are shown
					// only when they offer the selected version.
					if (!String.IsNullOrEmpty(SelectedVersion) && guiNode.LibraryVersions.Length > 0) // => uniqueVersion
					{
						displaySelectedElement = guiNode.LibraryVersions.Contains(SelectedVersion);
					}

					if (displaySelectedElement)
					{
						string identifier = guiNode.GetIdentifier();

						// Elements with the same identifier share one row that collects their
						// versions. The first occurrence keeps its position.
						if (elementsDict.ContainsKey(identifier))
						{
							GuiElementNodeLine tmp = elementsDict[identifier];
							tmp.AddVersion(guiNode);
						}
						else
						{
							GuiElementNodeLine guiElementNodeLine = new GuiElementNodeLine(this.Logic, guiNode, this);
							elementsDict.Add(identifier, guiElementNodeLine);
							children.Add(guiElementNodeLine);
						}
					}
				}
			}

			return children.ToArray();
		}

		private static IList<IGuiElementNode> CollectElements(IGuiNode[] nodes)
		{
			List<IGuiElementNode> elements = new List<IGuiElementNode>();

			foreach (var node in nodes)
			{
				IGuiElementNode elementNode = node as IGuiElementNode;
				if (elementNode != null)
				{
					elements.Add(elementNode);
				}
				else
				{
					IGuiStructureNode structureNode = node as IGuiStructureNode;
					// Descends only into library folders. Nested Folders are skipped because they
					// collect their own versions.
					if ((structureNode != null) && (structureNode.StructureType == LCSStructureTypes.LibraryFolder))
					{
						var savedElements = GuiStructureNodeLine.CollectElements(structureNode.Children);
						elements.AddRange(savedElements);
					}
				}
			}

			return elements;
		}

        private void CheckElementVersions()
        {
			if (!string.IsNullOrEmpty(LibGuid))
			{
				var lvm = Logic.LibraryVersionService;
				// Structure rows are skipped; they check their own elements.
				var elementlines = ChildNodes.OfType<GuiElementNodeLine>();	//handle only elements, structureNodes will handle themselves
				foreach (var gnl in elementlines)
				{
					var tyguid = (gnl as GuiElementNodeLine).TypeGuid;

					var verOfElementInSelectedLibVer = (lvm.GetVisualizationElementDisplayVersionByTypeGuid(
						Logic.ControllerTarget, new Guid(tyguid), this.SelectedVersion));

					// A null version is passed on to SetVersion unchanged.
					if (verOfElementInSelectedLibVer != null)
					{
						//check if element´s version is in list => no need to add it to list. if not => add it so that user can see it.
						if (!gnl.Versions.Contains(verOfElementInSelectedLibVer))
						{
							verOfElementInSelectedLibVer = MakeExtraVersion(verOfElementInSelectedLibVer);
						}
					}

					gnl.SetVersion(verOfElementInSelectedLibVer);

					if (!lvm.VersionStorageIsAllowed(Logic.ControllerTarget))
					{
						gnl.SetVersionLocked();
					}
				}
			}
		}

		private static readonly ISplDiagnostics<GuiStructureNodeLine> s_Log = SplDiagnosticsProvider.New<GuiStructureNodeLine>();

		private string[] m_InstalledLibraryVersions;

		#region IGuiStructureNode implementation
		public IGuiNode[] Children
		{
			get { return ChildNodes; }
		}

		public LCSStructureTypes StructureType
		{
			get { return StructureNode.StructureType; }
		}

		private IGuiStructureNode StructureNode { get; set; }
		#endregion

	}
}
