using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>
    /// The type of a version of a code block kept by copy in a library: its visible parts, the object its visible
    /// part belongs to and its previous version. The meta model's numbers of the type and of its previous-version
    /// relation are not in this tree; these are free in it. The part relations keep the numbers the other types give them.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class CodeBlockDataByCopyVersionObject
    {
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233355);
        public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        public static readonly RelationId Previous = GeneratedCodeHelper.CreateRelationId(401417);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Libraries.CodeBlockDataByCopyVersionObject";
    }
}
