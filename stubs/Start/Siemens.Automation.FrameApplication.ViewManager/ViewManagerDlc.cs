// Stands in for the host framework's view manager (the DLC Siemens.Automation.FrameApplication.ViewManager): opens the
// editors the parts ask for, each in a frame group of its own (EditorFrameGroup) whose editor is a plain form under Xvfb;
// it keeps the editors open.
// The start has one view manager, which also serves the editors that follow the online read-only state. Called members only.
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Start.Entries;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    [DlcServiceId("Siemens.Automation.FrameApplication.ViewManager")]
    public sealed class ViewManagerDlc : ServiceDlc, IViewManager
    {
        /// <summary>The editors open, in the order they opened.</summary>
        internal IList<IEditorFrame> Editors { get; } = new List<IEditorFrame>();

        public IEditorFrameGroup CreateEditorFrameGroup() => new EditorFrameGroup(WorkingContext, Editors);

        public IViewManager GetViewManagerForOnlineReadonlyAwareEditorsV14Hack() => this;

        /// <summary>The start opens editors alone; dialogs' frame groups are not here.</summary>
        public IFrameGroup CreateFrameGroup(IFrameGroup parentGroup) =>
            throw new NotSupportedException("the start's view manager opens editor frame groups alone");
    }
}
