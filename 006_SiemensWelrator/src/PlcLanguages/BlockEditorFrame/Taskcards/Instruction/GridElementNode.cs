/*
 * Exposes one library element as a leaf row in the instruction grid. It answers the image, name,
 * description and version attributes from whichever element version the version service currently
 * selects. The constructor reads the version once and registers HandleVersionUpdate with the
 * version service. When a storage change names this element's GUID, the handler looks the version
 * up again and assigns it through CurrentVersion, whose setter raises the object-changed event so
 * the grid rereads the attributes.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridElementNode : GridNodeBase
    {
        private readonly ILibElementNode m_Node;

        private ILibElementVersion CurrentVersion
        {
            get { return m_CurrentVersion; }
            set
            {
                m_CurrentVersion = value;
                OnObjectChanged(new Siemens.Automation.DomainServices.DomainGridObjectEventArgs(this));
            }
        }

        /// <summary>
        /// Starts as an empty version whose display members return null. The constructor replaces
        /// it by writing the field directly, so no change event is raised during construction.
        /// </summary>
        private ILibElementVersion m_CurrentVersion = new LibElementNullVersion();

        public GridElementNode(GridNodeBase parent, ILibElementNode node, VersionService versionService)
            : base(parent, versionService)
        {
            m_Node = node;
            versionService.AddNotification(HandleVersionUpdate);

            var version = versionService.GetElementVersion(node);
            // The version string returned by the service is the key into the node's Versions.
            m_CurrentVersion = node.Versions[version];
        }
        
        private void HandleVersionUpdate(object sender, LVSStorageChangedEventArgs e)
        {
            // Changes for other library objects are ignored; only a change list that contains this
            // element's GUID triggers a new lookup.
            if (e.GuidList.Contains(new Guid(m_Node.Guid)))            
            {
                var version = VersionService.GetElementVersion(m_Node);
                CurrentVersion = m_Node.Versions[version];
            }
        }

        public override object GetAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case "Image":
                    return CurrentVersion.Icon;
                case "Name":
                    return CurrentVersion.Name;
                case "Description":
                    return CurrentVersion.Description;
                case "Version":
                    return CurrentVersion.Version;
                default:
                    return base.GetAttribute(attributeId);
            }
        }
        
        /// <summary>
        /// Empty version whose display members are all null and whose LibraryVersions list is
        /// empty; both preparation methods throw NotSupportedException.
        /// </summary>
        private class LibElementNullVersion : ILibElementVersion
        {
            public ImageResource Icon { get { return null; } }
            public MultiLanguageString Name { get { return null; } }
            public MultiLanguageString Description { get { return null; } }
            public string Version { get { return null; } }
            public IList<string> LibraryVersions { get { return new string[0]; } }

            public Siemens.Automation.CommonServices.ICommand PrepareCommand(Siemens.Automation.CommonServices.ICommandProcessor processor)
            {
                throw new NotSupportedException();
            }

            public void PrepareInstructionData(IInstructionData instructionData)
            {
                throw new NotSupportedException();
            }
        }

        public override object Id
        {
            get { return m_Node.Id; }
        }

        public override bool IsStructured
        {
            get { return false; }
        }
    }
}
