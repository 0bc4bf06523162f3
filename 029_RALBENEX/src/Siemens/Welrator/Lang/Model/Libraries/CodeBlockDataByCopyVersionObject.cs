using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>
    /// The type of a version of a code block kept by copy in a library. The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class CodeBlockDataByCopyVersionObject
    {
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233402);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Libraries.CodeBlockDataByCopyVersionObject";
        // The relations of the version object it is.
        public static readonly RelationId VisibleParts = Siemens.Automation.CommonServices.Library.Model.ByCopyVersionObject.VisibleParts;
        public static readonly RelationId VisiblePartInverse = Siemens.Automation.CommonServices.Library.Model.ByCopyVersionObject.VisiblePartInverse;
        public static readonly RelationId Previous = Siemens.Automation.CommonServices.Library.Model.ByCopyVersionObject.Previous;
    }
}
