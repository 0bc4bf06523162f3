/*
 * Creates online group signature repository ids from a CPU's object id; it registers no services
 * because it resolves none.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    internal class GroupSignatureFactory : AbstractFactory, IGroupSignatureFactory
    {
        public GroupSignatureFactory(IServiceContainer serviceContainer) : base(serviceContainer) { }

        protected override void RegisterServices() { }

        public OnlineGroupSignatureRepositoryId CreateOnlineGroupSignatureRepositoryId(IUnspecificCpu unspecificCpu)
        {
            // Rejects a null CPU with ArgumentNullException before ObjectId is read.
            if (unspecificCpu == null) throw new ArgumentNullException(nameof(unspecificCpu));
            return new OnlineGroupSignatureRepositoryId(unspecificCpu.ObjectId);
        }
    }
}
