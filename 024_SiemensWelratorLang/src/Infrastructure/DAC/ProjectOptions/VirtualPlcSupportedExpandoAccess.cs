/*
 * Exposes the boolean virtual-PLC-supported project option under a fixed attribute name, which
 * reads as false until a value is stored.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Infrastructure.DAC.ProjectOptions
{
    internal class VirtualPlcSupportedExpandoAccess:ExpandoAccessBase<bool>
    {
        private const string c_Name = "Siemens.Welrator.Lang.Infrastructure.ProjectOptions.VirtualPlcSupported";

        public VirtualPlcSupportedExpandoAccess(IWorkingContext context) : base(context)
        {
        }

        public override string Name => c_Name;

        protected override bool DefaultValue => false;
    }
}
