using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of a bracket group of software objects (a technological data block and the blocks it brackets), its relation to its children and from a child back to its group, with the relation numbers the generated block types give them. The meta model's numbers of this are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class BracketGroupForSWObjects
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242424);
        public static readonly RelationId BracketGroupForSWObjectsToBracketChildren = BracketGroupForSWObjectsBase.BracketGroupForSWObjectsToBracketChildren;

        public static class InRelations
        {
            public static readonly RelationId ChildToParentBracketGroupForSwObjects = GeneratedCodeHelper.CreateRelationId(2236422);
        }
    }
}
