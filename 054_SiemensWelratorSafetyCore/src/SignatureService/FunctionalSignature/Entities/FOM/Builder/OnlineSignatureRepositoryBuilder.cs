/*
 * Builds an OnlineSignatureRepository on top of an unspecific online CPU object and reports
 * IOnlineSignatureRepository as the only interface it serves. The storage and the group signature
 * factory are injected once through the constructor. They are handed to every repository the
 * builder creates, so all those repositories share the same two instances. Any base object of
 * another type is rejected with an exception.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Builder
{
   internal class OnlineSignatureRepositoryBuilder : SupplementBuilderBase
    {
        private readonly IOnlineGroupSignatureStorage m_OnlineGroupSignatureStorage;
        private readonly IGroupSignatureFactory m_GroupSignatureFactory;

        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException naming that
        /// parameter, so a built builder always holds both.
        /// </summary>
        public OnlineSignatureRepositoryBuilder(IOnlineGroupSignatureStorage onlineGroupSignatureStorage, IGroupSignatureFactory groupSignatureFactory)
        {
            m_OnlineGroupSignatureStorage = onlineGroupSignatureStorage ?? throw new ArgumentNullException("onlineGroupSignatureStorage");
            m_GroupSignatureFactory = groupSignatureFactory ?? throw new ArgumentNullException("groupSignatureFactory");
        }

        public override IEnumerable<System.Type> InterfaceTypes
        {
            get
            {
                return new System.Type[] { typeof(IOnlineSignatureRepository) };
            }
        }

        protected override IFSupplementObject BuildSupplementObject(IFObject fObject)
        {
            IUnspecificOnlineCpu unspecificOnlineCpu = fObject as IUnspecificOnlineCpu;
            // Null fails this type test too; each successful call creates a new repository rather
            // than reusing an earlier one.
            if (!(fObject is IUnspecificOnlineCpu))
            {
                throw new FomFailsafeObjectCreationException("OnlineSignatureRepositoryBuilder needs an IUnspecificOnlineCpu as BaseObject!");
            }
            return new OnlineSignatureRepository(unspecificOnlineCpu, m_OnlineGroupSignatureStorage, m_GroupSignatureFactory);
        }
    }
}
