/*
 * Wraps a library folder as an expandable grid row that shows the folder's own icon and name and
 * no description.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridFolderNode : GridNodeBase
    {
        private readonly ILibStructureNode m_Node;

        public GridFolderNode(IDomainGridObject parent, ILibStructureNode node, VersionService versionService)
            : base(parent, versionService)
        {
            m_Node = node;                        
        }

        /// <summary>
        /// Builds a fresh collection over the folder's library children on every call instead of
        /// caching one, so each call yields new child grid nodes.
        /// </summary>
        public override IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return new GridNodeCollection(this, m_Node, VersionService);            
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
                default:
                    return base.GetAttribute(attributeId);
            }
        }

        public override object Id
        {
            get { return m_Node.Id; }
        }

        /// <summary>
        /// Answers false while IsStructured answers true, so the row has children without counting
        /// as a category.
        /// </summary>
        public override bool IsCategory { get { return false; } }

        public override bool IsStructured
        {
            get { return true; }
        }
    }
}
