/*
 * Wraps a library section as a parentless, expandable top-level grid row whose children come from
 * one collection built in the constructor.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridSectionNode : GridNodeBase
    {
        private readonly ILibSectionNode m_Node;
        private readonly GridNodeCollection m_Collection;

        public GridSectionNode(ILibSectionNode node, VersionService versionService)
            : base(null, versionService)
        {
            m_Node = node;
            // The collection is created once and every GetChildren call returns this same object.
            m_Collection = new GridNodeCollection(this, node, versionService);            
        }

        public override IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return m_Collection;            
        }

        public override object Id
        {
            // The section value, not a node Id, identifies this row.
            get { return m_Node.Section; }
        }

        public override bool IsStructured 
        { 
            get { return true; } 
        }
    }
}
