using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    /// <summary>
    /// Factory that creates the <see cref="IFailsafeDebugWriteAccessProxy"/> for establishing a failsafe debugging connection (simulate, force modify).
    /// </summary>
    internal class FailsafeDebugWriteAccessFactory : AbstractDlc, IFailsafeDebugWriteAccessFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeDebugWriteAccessFactory"/> class.
        /// </summary>
        private FailsafeDebugWriteAccessFactory()
        { }

        /// <inheritdoc cref="AbstractDlc"/>
        protected override void OnPostAttach()
        {
            // The business logic factory is registered once this object is attached, so
            // CreateWriteAccess relies on attachment having happened first.
            Register<IFailsafeDebugWriteAccessBlFactory, FailsafeDebugWriteAccessBlFactory>();
        }

        /// <inheritdoc cref="IFailsafeDebugWriteAccessFactory"/>
        public IFailsafeDebugWriteAccessProxy CreateWriteAccess(ICoreObject offlineCpu)
        {
            // The choice between plus and classic access happens in the business logic factory.
            return Resolve<IFailsafeDebugWriteAccessBlFactory>().CreateWriteAccess(offlineCpu);
        }
    }
}
