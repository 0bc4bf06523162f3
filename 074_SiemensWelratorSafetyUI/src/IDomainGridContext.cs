/*
 * Holds the state a domain grid works from: its root nodes, the tree-view selection, the
 * expanded-node list, the editor state, and the block filter with the objects it filtered. It also
 * exposes the controller target, programmable device, working context and generic browser the grid
 * is bound to, and offers expand and collapse operations on the tree.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.PropertyGrid;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IDomainGridContext
	{
		List<string> ExpandedNodeStorage { get; }
		IDomainGridObjectCollection RootNodes { get; set; }
		IWorkingContext WorkingContext { get; }
		IDomainGridObject TreeViewSelection { get; set; }
		IEnumerable<IPropertyContainer> PropertyContainerCollection { get; }

		ICoreObject ControllerTarget { get; }
		IProgrammableDevice ProgrammableDevice { get; }
		IGenericBrowser GenericBrowser { get; }
		EditorState EditorState { get; set; }
		IFailsafeBlockTableFilter Filter { get; set; }
		List<ICoreObject> FilteredObjects { get; }
		bool ShowEmptyFolder { get; set; }
		bool IncludeNoneNode { get; }
		IFailsafeUITypeEditorControl FailsafeUITypeEditor { get; }

		void ExpandRootNode();

		[UsedImplicitly]
		void ExpandAll();

		[UsedImplicitly]
		void CollapseAll();
	}
}
