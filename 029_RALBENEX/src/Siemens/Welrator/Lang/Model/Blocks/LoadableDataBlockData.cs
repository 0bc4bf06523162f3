using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the loadable (binary) of a data block of the classic controllers. The meta model's numbers of this type are not in this tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LoadableDataBlockData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242008);
        public const string FullName = "Siemens.Welrator.Lang.Model.Blocks.LoadableDataBlockData";

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
    }
}
