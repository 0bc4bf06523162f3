using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>
    /// The model type of a PLC data type's library type kept as a copy (the type object above its
    /// versions, as CodeBlockDataByCopyTypeObject is for blocks).
    /// </summary>
    public static class UserTypeDataByCopyTypeObject
    {
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233355);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Libraries.UserTypeDataByCopyTypeObject";
    }
}
