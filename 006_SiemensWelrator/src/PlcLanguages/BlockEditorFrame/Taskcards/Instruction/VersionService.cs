/*
 * Looks up the display versions of libraries and library elements for one controller target, and
 * passes on storage-change notifications that concern that target. The constructor loads the
 * library version service from the working context's DLC manager and subscribes to it once. Grid
 * nodes register through AddNotification and receive only the events whose controller target
 * matches.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    class VersionService
    {
        private readonly ICoreObject m_Target;
        private readonly ILibraryVersionServiceInternal m_LibraryService;
        private readonly WeakEventHandlerList<LVSStorageChangedEventArgs> m_VersionChanged;

        public VersionService(ICoreObject target, IWorkingContext context)
        {
            m_Target = target;
            m_LibraryService = context.DlcManager.LoadByDlcId<ILibraryVersionServiceInternal>(DlcIds.Iecpl.BlockLogic.LibraryVersionService);
            m_LibraryService.StorageChangedEvent += LibraryService_StorageChangedEvent;
            m_VersionChanged = new WeakEventHandlerList<LVSStorageChangedEventArgs>();
        }

        public string GetLibraryVersion(ILibLibraryNode node)
        {
            return m_LibraryService.GetVisualizationLibDisplayVersionByLibGuid(m_Target, new Guid(node.Guid));
        }

        public string GetElementVersion(ILibElementNode node)
        {
            // An element's version is resolved in two steps: first the display version of its
            // library, found from the element's LibGuid, then the element version found by the
            // element's own GUID within that library version.
            var library = m_LibraryService.GetVisualizationLibDisplayVersionByLibGuid(m_Target, new Guid(node.LibGuid));
            return m_LibraryService.GetVisualizationElementDisplayVersionByTypeGuid(m_Target, new Guid(node.Guid), library);
        }

        public void AddNotification(EventHandler<LVSStorageChangedEventArgs> handler)
        {
            m_VersionChanged.Add(handler);
        }

        private void LibraryService_StorageChangedEvent(object sender, LVSStorageChangedEventArgs e)
        {
            // Targets are compared by Id, so events from other controllers are dropped here.
            if (e.ControllerTarget.Id == m_Target.Id)
            {
                m_VersionChanged.Invoke(sender, e);
            }
        }
    }
}
