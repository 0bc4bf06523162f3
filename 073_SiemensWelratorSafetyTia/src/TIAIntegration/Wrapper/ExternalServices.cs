/*
 * Provides the block service wrapper. OnPostAttach registers the PLC block service. Each
 * GetBlockService call then builds a new BlockServiceWrapper over that resolved service and the
 * inherited failsafe object factory.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper
{
    internal class ExternalServices : AbstractDlc, IExternalServices
    {
        private ExternalServices()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IBlockService>(Dlcs.BlockService);
        }

        #region Public_Methods

        /// <inheritdoc />
        public IBlockServiceWrapper GetBlockService()
        {
            return new BlockServiceWrapper(Resolve<IBlockService>(), FailsafeObjectFactory);
        }

        #endregion Public_Methods
    }
}
