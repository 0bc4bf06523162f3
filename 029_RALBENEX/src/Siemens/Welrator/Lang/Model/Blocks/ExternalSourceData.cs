using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of an external source file of a PLC (a text source in the external source folder). The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public sealed class ExternalSourceData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233405);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.ExternalSourceData";

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return CreateInstance(context, parent, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
    }
}
