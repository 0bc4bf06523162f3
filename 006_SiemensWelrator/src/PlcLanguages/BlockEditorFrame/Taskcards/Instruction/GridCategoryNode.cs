using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// A category of the instruction tree in the grid (e.g. "Bit logic operations"): shown with its icon and name and
    /// structured like a folder, but marked as a category.
    /// </summary>
    internal class GridCategoryNode : GridNodeBase
    {
        private readonly ILibStructureNode m_Node;

        public GridCategoryNode(IDomainGridObject parent, ILibStructureNode node, VersionService versionService)
            : base(parent, versionService)
        {
            m_Node = node;
        }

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
                    // Categories carry no description; the column stays empty.
                    return null;
                default:
                    return base.GetAttribute(attributeId);
            }
        }

        public override object Id
        {
            get { return m_Node.Id; }
        }

        public override bool IsCategory { get { return true; } }

        public override bool IsStructured
        {
            get { return true; }
        }
    }
}
