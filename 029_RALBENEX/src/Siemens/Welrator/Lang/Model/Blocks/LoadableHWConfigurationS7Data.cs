using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The type of the loadable binaries of a hardware configuration (system data: the hardware's own, the
    /// syslog container, the certificate configuration ...), told apart by their load type. The meta model's
    /// number of it is not in this tree; this one is free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LoadableHWConfigurationS7Data
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232395);
    }
}
