/*
 * Represents a library as an expandable grid row whose children come from the library version
 * chosen by the version service. The constructor stores that version directly. GetChildren builds
 * the child collection from it once and caches it. A later assignment to CurrentVersion pushes the
 * new version's children into the cached collection through Update and raises the object-changed
 * event, and the Version attribute follows the current version.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridLibraryNode : GridNodeBase
    {
        private readonly ILibLibraryNode m_Node;

        /// <summary>
        /// Created lazily by GetChildren and then reused, so the grid keeps receiving the same
        /// collection object for this library.
        /// </summary>
        private GridNodeCollection m_Collection;

        private ILibLibraryVersion CurrentVersion
        {
            get { return m_CurrentVersion; }
            set
            {
                m_CurrentVersion = value;
                // The collection is refilled before the change event is raised, so listeners
                // already see the new children when they react.
                m_Collection.Update(m_CurrentVersion);
                OnObjectChanged(new DomainGridObjectEventArgs(this));
            }
        }

        private ILibLibraryVersion m_CurrentVersion = new LibLibraryNullVersion();

        public GridLibraryNode(GridNodeBase parent, ILibLibraryNode node, VersionService versionService)
            : base(parent, versionService)
        {
            m_Node = node;

            var version = versionService.GetLibraryVersion(node);
            // Written to the field rather than the property, so the setter's call to Update on the
            // not-yet-created collection is not reached.
            m_CurrentVersion = node.Versions[version];
        }

        private void HandleVersionUpdate(object sender, LVSStorageChangedEventArgs e)
        {
            // Only storage changes that list this library's GUID lead to a new lookup of its
            // version.
            if (e.GuidList.Contains(new Guid(m_Node.Guid)))
            {
                var version = VersionService.GetLibraryVersion(m_Node);
                CurrentVersion = m_Node.Versions[version];
            }
        }

        public override bool IsStructured
        {
            get { return true; }
        }

        public override object Id
        {
            get { return m_Node.Id; }
        }

        public override IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            if (m_Collection == null)
            {
                m_Collection = new GridNodeCollection(this, m_CurrentVersion, VersionService);
            }

            return m_Collection;
        }

        public override object GetAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case "Image":
                    return m_Node.Icon;
                case "Name":
                    return m_Node.Name;
                case "Description":
                    return null;
                case "Version":
                    return m_CurrentVersion.Version;
                default:
                    return base.GetAttribute(attributeId);
            }                        
        }

        private class LibLibraryNullVersion : ILibLibraryVersion
        {
            public LibNodeType Type
            {
                get { return LibNodeType.Library; }
            }

            public IList<ILibNode> Children
            {
                get { return new ILibNode[0]; }
            }

            public string Version
            {
                get { return null; }
            }
        }
    }
}
