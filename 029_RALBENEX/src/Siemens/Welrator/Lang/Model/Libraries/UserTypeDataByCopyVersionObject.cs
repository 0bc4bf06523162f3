using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>
    /// The type of a version of a user data type kept by copy in a library, and its instances. The meta model's number
    /// of the type is not in this tree; this one is free in it. The instance relation keeps the number the other types give it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class UserTypeDataByCopyVersionObject
    {
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233356);
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Libraries.UserTypeDataByCopyVersionObject";
    }
}
